/*
 * Shows a device lookup table in an editable list and keeps it in step with the device over the
 * logger's serial link. ReadFromLaser fetches the layout through GetColumns and the rows in
 * batches into lookupTable. UpdateList then draws the rows, with rowCacheByIndex mapping each list
 * position to its Row, and UpdateSelection highlights the device's active row. Inline edits, MDT
 * or Excel imports and the Add dialog turn cells red, and redItems counts them. Apply sends new
 * rows and red cells from a worker thread, then ApplyProcessCleanup2 restores the UI; OnNewData
 * follows live device values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using Microsoft.Office.Interop.Excel;   // See: http://msdn.microsoft.com/en-us/library/15s06t57(v=vs.100)
using System.IO;
using System.Globalization;
using System.Runtime.InteropServices;
using DraveLia;


namespace BaseGui
{
    #region LookupTableForm

    public partial class LookupTableForm : GuiChildForm
    {
        // ************************ TYPES ************************ //

        #region Types
        public enum Type
        {
            /// <summary>
            /// None is given by GetColumns(cs, null) to an imported column whose name is not in the
            /// current layout. Row.FromString stores nothing for such a column, and Cell.ToString
            /// shows it as a question mark.
            /// </summary>
            None,
            Int,
            Float,
            String,
        }

        #region Column

        /// <summary>
        /// Describes one table column: its position in the device's row text and in the list view,
        /// its name, and the type that decides how Row.FromString parses it and how Cell.ToString
        /// formats it.
        /// </summary>
        public class Column
        {
            /// <summary>
            /// Zero-based position. FromString reads splits[index], and the SET and apply code use
            /// the same number as the list view sub-item index.
            /// </summary>
            public int index;
            public string name;
            public Type type;

            public Column(int index, string name, Type type)
            {
                this.index = index;
                this.name = name;
                this.type = type;
            }
        }

        #endregion

        #region Columns

        /// <summary>
        /// Holds the table layout twice, by name and by position, plus up to three key column
        /// names. A null keyN means that key is not used; keyNColumn gives its sub-item position,
        /// with -1 meaning unset.
        /// </summary>
        protected class Columns
        {
            public Dictionary<string, Column> byName = new Dictionary<string, Column>();   // Lookup by column string
            public List<Column> byIndex = new List<Column>();                             // Lookup by column index
            public string key1, key2, key3;                                              // Columns that define row keys
            public int key1Column = -1, key2Column = -1, key3Column = -1;

            /// <summary>
            /// Dictionary.Add throws on a duplicate name, so a layout that repeats a column name
            /// fails here. Callers pass i in loop order, so byIndex[i].index equals i.
            /// </summary>
            public void Add(int index, string name, Type type)
            {
                Column column = new Column(index, name, type);
                byName.Add(name, column);
                byIndex.Add(column);
            }
        }

        #endregion

        #region Cell

        /// <summary>
        /// One value whose meaning depends on type, and only the field for that type is used. A
        /// value of -1 in i or f stands for empty: ToString prints an empty float as blank, and
        /// AddRow and UpdateList(Row) blank an int of -1.
        /// </summary>
        protected class Cell
        {
            public Type type;
            public int i = -1;
            public float f = -1;
            public string s = "";

            /// <summary>
            /// Format F uses the culture's default number of decimal digits, which is two under
            /// en-US, so 1.5 prints as 1.50. UpdateList's precision scan depends on this two-digit
            /// output.
            /// </summary>
            public override string ToString()
            {
                return ToString(@"F");
            }

            /// <summary>
            /// The format only affects floats; ints use default formatting and strings are returned
            /// as stored. A float holding -1 is shown blank, which is how an empty numeric cell is
            /// represented.
            /// </summary>
            public string ToString(string format)
            {
                switch (type)
                {
                    case Type.Int:
                        return i.ToString();

                    case Type.Float:
                        if (f != -1) return f.ToString(format);
                        else return "";

                    case Type.String:
                        return s;

                    default:
                        return @"?";
                }
            }
        }
        #endregion

        #region Row

        /// <summary>
        /// A row holds one Cell per column, created in layout order from the Columns it is given,
        /// so a Row is tied to that layout. existsInLaser false marks rows added locally by import
        /// or Add; applyProcess must send these with ADD_LOOKUP_TABLE_ROW before it sets their
        /// cells.
        /// </summary>
        protected class Row     // Row of the lookup table
        {
            public Dictionary<string, Cell> byName = new Dictionary<string, Cell>();       // Lookup by column string
            public List<Cell> byIndex = new List<Cell>();                                 // Lookup by column index
            public bool existsInLaser = true;
            /// <summary>
            /// Kept so Key can find the key column names. Each key name must also be a column name,
            /// or the byName lookup in Key throws KeyNotFoundException.
            /// </summary>
            private Columns columns;

            public Row(Columns columns)
            {
                this.columns = columns;
                foreach (Column column in columns.byIndex)
                {
                    Cell cell = new LookupTableForm.Cell();
                    cell.type = column.type;
                    byName.Add(column.name, cell);
                    byIndex.Add(cell);
                }
            }

            /// <summary>
            /// Example: key1 TABLE_INDEX = 3, key2 null and key3 MODE = "abc" give "3-ABC".
            /// Upper-casing makes string keys case-insensitive both for lookupTable and for the
            /// ADD: keys that OnNewData builds.
            /// </summary>
            public string Key
            {
                get
                {
                    // The "key" of a row is the concatenation of the values in the key columns
                    string key = byName[columns.key1].ToString();
                    if (columns.key2 != null) key += @"-" + byName[columns.key2].ToString();
                    if (columns.key3 != null) key += @"-" + byName[columns.key3].ToString();

                    return key.ToUpper();
                }
            }

            /// <summary>
            /// Returns false when the field count differs from the column count or when any int or
            /// float fails to parse. The &amp;= does not short-circuit, so every column is still
            /// parsed and keeps its new value. Empty int fields become -1. Empty float fields leave
            /// the cell as it was, which is -1 for a new Row.
            /// </summary>
            public bool FromString(string text)
            {
                bool ok = true;
                // A row containing "KEY:" or a tab (as ToString writes) is treated as tab-delimited with decimal floats; any
                // other row is comma-delimited with floats in the hex form read by
                // CommsLibrary.MyFloat.FromHex.
                bool isTabDelimited = text.Contains(@"KEY:") || text.Contains("\t");
                string[] splits;
                // Leading and trailing commas are trimmed before splitting, and trailing empty
                // fields go with them, which changes the field count checked below. In the tab
                // branch, Trim removes the tab that ToString writes after every cell, so the count
                // matches the headers.
                if (!isTabDelimited) splits = text.Trim(new char[] { @",".ToCharArray()[0] }).Split(@",".ToCharArray()[0]);
                else splits = text.Trim('\t').Split('\t');
                // The field count must equal the layout's column count exactly; a row with fewer
                // or more fields is rejected whole.
                if (splits.Length == columns.byIndex.Count)
                {
                    // Parse each column of the row
                    foreach (Column column in columns.byIndex)
                    {
                        string value = splits[column.index];
                        switch (column.type)
                        {
                            case Type.Int:
                                if (value.Length > 0) ok &= Int32.TryParse(value, out byName[column.name].i);
                                else byName[column.name].i = -1;
                                break;

                            case Type.Float:
                                if (value.Length > 0) 
                                {
                                    // Decimal floats are parsed with the thread's current culture,
                                    // so the decimal separator in the text must match that
                                    // culture.
                                    if(isTabDelimited) ok &= Single.TryParse(value, out byName[column.name].f);
                                    else ok &= CommsLibrary.MyFloat.FromHex(value, out byName[column.name].f);
                                }
                                break;

                            case Type.String:
                                byName[column.name].s = value;
                                break;
                        }
                    }
                }
                else
                    ok = false;

                return ok;
            }
        }

        #endregion

        #endregion

        #region Construction

        /// <summary>
        /// readKeysEvent lets a subclass or owner re-read its key lists. It is raised by
        /// ReadFromLaser when the row count changed and by applyProcess when a key changed.
        /// </summary>
        public delegate void ReadKeysDelegate();
        public event ReadKeysDelegate readKeysEvent = null;
        /// <summary>
        /// ReadFromLaser clears and refills this. Imported and added rows go only into the list and
        /// rowCacheByIndex, so UpdateList(Row) uses these entries as the device values to compare
        /// against.
        /// </summary>
        private Dictionary<string, Row> lookupTable = new Dictionary<string, Row>();
        /// <summary>
        /// Maps a list view position to the Row shown there. AddRow adds each entry at Items.Count,
        /// so the keys run 0..n-1 in display order; applyProcess, OnNewData and AddClick rely on
        /// this when they index Items by the same number.
        /// </summary>
        protected Dictionary<int, Row> rowCacheByIndex = new Dictionary<int, Row>();

        /// <summary>
        /// Subscribed on Load and removed on close. OnNewData returns early once this is null,
        /// which drops updates that were already queued.
        /// </summary>
        private DataLogger.NewDataDelegate newDataDelegate = null;
        protected Columns columns = null;
        /// <summary>
        /// The device's active row, as last read by ScrollToActive or reported through OnNewData.
        /// UpdateSelection highlights it, and ListView_SelectedIndexChanged compares the selection
        /// against it.
        /// </summary>
        private int key1 = -1, key2 = -1;                       // Current table entry
        /// <summary>
        /// Index of the highlighted item, with -1 when none matched. In this class only
        /// UpdateSelection sets it.
        /// </summary>
        protected int activeRow = -1;
        private string key3 = @"";
        private DataLogger logger = null;
        /// <summary>
        /// Once a TABLE_INDEX update arrives, tableIndexReported makes OnNewData take key1 only
        /// from TABLE_INDEX and no longer from the key1 column name. normalColorsSaved makes
        /// UpdateSelection capture the first item's colors only once.
        /// </summary>
        private bool tableIndexReported, normalColorsSaved;
        /// <summary>
        /// True while applyProcess runs on its worker thread. It turns Close into a cancel, blocks
        /// closing the form and a second apply, and stops OnNewData from triggering a reread.
        /// </summary>
        private bool enabling;
        private Color enabledBackColor;
        private Color enabledForeColor;
        /// <summary>
        /// applyProcess checks this between cells, so a cancel takes effect after the serial
        /// transaction in progress. CountRedItems also stops counting when it is set.
        /// </summary>
        private bool stopProcess = false;       // Set when the apply is cancelled
        /// <summary>
        /// Set when apply adds a row or sends a key column. ApplyProcessCleanup2 then rereads the
        /// table and clears it.
        /// </summary>
        protected bool changedRowKey = false;
        /// <summary>
        /// Running count of red (unapplied) sub-items. It goes up once per cell that turns red and
        /// down as cells are applied or overwritten by device data. FormClosing recounts it with
        /// CountRedItems before it warns.
        /// </summary>
        protected int redItems = 0;
        private int maxBurstRow = -1;
        public bool displayBurstRowsFirst = true;       // When key2 is BURST_ROW, many tables should put burst mode rows first
        /// <summary>
        /// Divisor for key1 when SetButton_Click builds the NS command. With 1 the integer is sent
        /// as it is; otherwise one decimal place is sent, so key1 25 with scale 10 is sent as 2.5.
        /// </summary>
        private int key1scale = 1;

        /// <summary>
        /// Takes logger from baseGuiForm before InitializeComponent. Add and Import are shown only
        /// at Super access level or above. The default control colors are used for restoring cells
        /// until UpdateSelection captures the list's own colors.
        /// </summary>
        public LookupTableForm(BaseGuiForm baseGuiForm, int key1scale = 1)
            : base(baseGuiForm)
        {
            if (baseGuiForm != null)
                logger = baseGuiForm.dataLogger;
            this.key1scale = key1scale;

            InitializeComponent();

            addButton.Visible = (logger.accessLevel >= DataLogger.AccessLevelType.Super);
            importButton.Visible = (logger.accessLevel >= DataLogger.AccessLevelType.Super);
            enabledForeColor = Control.DefaultForeColor;
            enabledBackColor = Control.DefaultBackColor;
        }

        public LookupTableForm()
            : this(null)
        {
        }

        #endregion

        #region Events

        #region Form

        /// <summary>
        /// Reading the table before subscribing means columns and the list exist by the time device
        /// updates start arriving.
        /// </summary>
        void LookupTableForm_Load(object sender, EventArgs e)
        {
            if (baseGuiForm != null)
            {
                // Read the lookup table settings
                ReadFromLaser();

                newDataDelegate = new DataLogger.NewDataDelegate(OnNewData);
                logger.newDataEvent += newDataDelegate;
            }
        }

        /// <summary>
        /// Rebuilds the list from the device values held in lookupTable, so red cells and imported
        /// rows shown in the list are replaced.
        /// </summary>
        private void RefreshButton_Click(object sender, EventArgs e)
        {
            ReadFromLaser();
        }

        /// <summary>
        /// While an apply runs, this button reads Cancel. It then only sets stopProcess and leaves
        /// the form open; the worker sees the flag between cells.
        /// </summary>
        private void CloseButton_Click(object sender, EventArgs e)
        {
            if (enabling)
            {
                stopProcess = true;
                applyButton.Enabled = false;
                return;
            }

            this.Close();
        }

        /// <summary>
        /// Closing is refused outright during an apply. Otherwise the running redItems count is
        /// only a hint: when it is positive, the red cells are recounted, and the user is asked
        /// only if some remain.
        /// </summary>
        private void LookupTableForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (enabling)
            {
                MessageBox.Show(this, "Currently comitting the changes.  You will have to wait until it has completed before you can close this form.  Not sure why.", @"UNAPPLIED CHANGES", MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
            }
            else
            {
                if (redItems > 0)
                {
                    redItems = CountRedItems();
                    if (redItems > 0 && MessageBox.Show(this, "There are unapplied changes.  Close without applying?", @"UNAPPLIED CHANGES", MessageBoxButtons.OKCancel, MessageBoxIcon.Error) == DialogResult.Cancel)
                        e.Cancel = true;
                }
            }

            // Unsubscribing only when the close goes ahead keeps live updates flowing if the user
            // cancels. Nulling the delegate makes any OnNewData call already queued return at
            // once.
            if (!e.Cancel)
            {
                logger.newDataEvent -= newDataDelegate;
                newDataDelegate = null;
            }
        }

        /// <summary>
        /// Scans every sub-item for a red back color, the marker that all editing paths set.
        /// Example: one imported new row with five columns plus one edited cell elsewhere gives 6.
        /// </summary>
        private int CountRedItems()
        {
            int count = 0;
            for (int row = 0; row < lookupTableListView.Items.Count && !stopProcess; row++)
            {
                ListViewItem listViewItem = lookupTableListView.GetItem(row);
                for (int column = 0; column < lookupTableListView.Columns.Count; column++)
                {
                    if (listViewItem.SubItems[column].BackColor == Color.Red)
                        count++;
                }
            }
            return count;
        }

        #endregion

        #region ReadFromLaser

        /// <summary>
        /// Rebuilds lookupTable from the device. It reads the row count, fetches the layout with
        /// GetColumns, and rebuilds the list headers only if their names or count changed. It then
        /// reads the rows in batches of up to 31, parses each with Row.FromString, skips rows that
        /// fail to parse, and redraws the list.
        /// </summary>
        protected virtual void ReadFromLaser()
        {
            // Row count before clearing, compared with the new count at the end to decide whether
            // readKeysEvent fires. It is 0 on the first read, so the first load does not fire it.
            int startCount = lookupTable.Count;
            bool columnsChanged = false;

            lookupTable.Clear();

            int count;
            // The value read here is used as the row count for the batch loop below; a failed read
            // shows an error and leaves lookupTable empty.
            if (logger.iSerial.GetParam(@"LOOKUP_TABLE_LAYOUT;SERIAL_IO_REFRESH", out count))
            {
                columns = GetColumns();

                // Rebuild listview columns if anything changed
                columnsChanged = (columns == null || lookupTableListView.Columns.Count != columns.byIndex.Count);
                // Headers are compared by name, in order. Any difference clears and re-adds all of
                // them from the new layout, and a null layout leaves the list with no headers.
                if (!columnsChanged)
                {
                    for (int i = 0; i < lookupTableListView.Columns.Count; i++)
                    {
                        if (columns.byIndex[i].name != lookupTableListView.Columns[i].Text)
                        {
                            columnsChanged = true;
                            break;
                        }
                    }
                }
                if (columnsChanged)
                {
                    lookupTableListView.Columns.Clear();
                    if (columns != null)
                    {
                        foreach (Column column in columns.byIndex)
                            lookupTableListView.Columns.Add(column.name);
                    }
                }

                // Device row numbers start at 1. Example: a count of 70 sends
                // LOOKUP_TABLE_ROW_1.31?, then LOOKUP_TABLE_ROW_32.62?, then
                // LOOKUP_TABLE_ROW_63.70?.
                int index = 1;
                while (index <= count)
                {
                    string key;

                    // Read the next 31 rows from the laser, or however many rows remain
                    int last = index + 30;
                    if (last > count)
                        last = count;

                    string command;
                    command = @"LOOKUP_TABLE_ROW_" + index.ToString() + @"." + last.ToString() + @"?";
                    index = last + 1;
                    if (logger.iSerial.GetParam(command, out key))
                    {
                        // The reply holds several rows separated by '|'. Empty pieces are dropped,
                        // so a trailing separator adds no row.
                        string[] rowStrings = key.Split(@"|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                        foreach (string rowString in rowStrings)
                        {
                            // Each row is built against the new layout, and FromString decides per
                            // row whether it is tab or comma text.
                            Row row = new Row(columns);
                            if (row.FromString(rowString))
                                lookupTable.Add(row.Key, row);
                        }
                    }
                }
            }
            else
                MessageBox.Show(this, "Something went wrong while aquiring LOOKUP_TABLE_LAYOUT serial command.", @"ReadFromLaser", MessageBoxButtons.OK, MessageBoxIcon.Error);

            // UpdateList is skipped once the form is disposed, because this method also runs from
            // the apply cleanup and from OnNewData.
            if (!IsDisposed)
                UpdateList();

            // The number of rows changed, so the keys have to be read again
            if (startCount > 0 && count != startCount && readKeysEvent != null)
                readKeysEvent();
        }

        /// <summary>
        /// Needs three comma lists from the device (names, types and key names) and returns null if
        /// any read fails or contains NaN. Keys are filled from the third down to the first, so
        /// later checks override earlier ones. With keys TABLE_INDEX,BURST_ROW,MODE the result is
        /// key1 TABLE_INDEX at position 0, key2 null, and key3 BURST_ROW at position 1, since
        /// BURST_ROW replaces MODE as the third key.
        /// </summary>
        private Columns GetColumns()
        {
            Columns columns = null;

            maxBurstRow = -1;
            logger.iSerial.GetParam(@"BURST_ROW", out maxBurstRow);

            string columnsString;
            string typesString;
            string keyString;

            if (logger.iSerial.GetParam(@"LOOKUP_TABLE_FORMAT", out columnsString)
                && !columnsString.Contains(@"NaN")
                && logger.iSerial.GetParam(@"LOOKUP_TABLE_TYPES", out typesString)
                && !typesString.Contains(@"NaN")
                && logger.iSerial.GetParam(@"LOOKUP_TABLE_KEYS", out keyString)
                && !keyString.Contains(@"NaN"))
            {
                string[] cs = columnsString.Split(",".ToCharArray());
                string[] ts = typesString.Split(",".ToCharArray());
                string[] ks = keyString.Split(",".ToCharArray());

                // Types come from the device here, so GetColumns(cs, ts) takes its typed branch.
                // That call also copies the old key names, which the assignments below replace
                // when the key list is long enough.
                columns = GetColumns(cs, ts);

                // Key positions are fixed by order: the first key is sub-item 0, the second
                // sub-item 1 and the third sub-item 2, except in the BURST_ROW case below.
                if (ks.Length >= 3)
                {
                    columns.key3Column = 2;
                    columns.key3 = ks[2];
                }
                if (ks.Length >= 2)
                {
                    if (ks[1] == @"BURST_ROW")
                    {
                        columns.key3Column = 1;
                        columns.key3 = ks[1];
                        columns.key2Column = -1;
                        columns.key2 = null;
                    }
                    else
                    {
                        columns.key2Column = 1;
                        columns.key2 = ks[1];
                    }
                }
                if (ks.Length >= 1)
                {
                    columns.key1Column = 0;
                    columns.key1 = ks[0];
                }
            }

            return columns;
        }

        private Columns GetColumns(string[] cs, string[] ts)
        {
            Columns columns = new Columns();

            if (ts == null)
            {
                // No types given: use the types of the current columns
                for (int i = 0; i < cs.Length; i++)
                {
                    Type type = Type.None;
                    // Names are upper-cased before the lookup, so a file header Power finds a
                    // current column named POWER.
                    string key = cs[i].ToUpper();
                    if (this.columns.byName.ContainsKey(key))
                        type = this.columns.byName[key].type;

                    columns.Add(i, cs[i].ToUpper(), type);
                }
            }
            else if (cs.Length == ts.Length)
            {
                for (int i = 0; i < cs.Length; i++)
                {
                    Type type;
                    if (ts[i] == @"I")
                        type = Type.Int;
                    else if (ts[i] == @"F")
                        type = Type.Float;
                    else
                        type = Type.String;

                    columns.Add(i, cs[i].ToUpper(), type);
                }
            }

            // Use old key names if available
            if (this.columns != null)
            {
                columns.key1 = this.columns.key1;
                if (this.columns.key2 != null && columns.byName.ContainsKey(this.columns.key2))
                    columns.key2 = this.columns.key2;
                if (this.columns.key3 != null && columns.byName.ContainsKey(this.columns.key3))
                    columns.key3 = this.columns.key3;

                // Rename the TABLE_INDEX column to the key1 name
                if (columns.byIndex.Count > 0 && columns.byIndex[0].name == @"TABLE_INDEX" && this.columns.key1 != @"")
                {
                    columns.byIndex[0].name = this.columns.key1;
                    columns.byName.Add(this.columns.key1, columns.byName[@"TABLE_INDEX"]);
                    columns.byName[this.columns.key1].type = this.columns.byName[this.columns.key1].type;
                    columns.byName.Remove(@"TABLE_INDEX");
                }
            }

            return columns;
        }

        #endregion

        #region UpdateList

        /// <summary>
        /// Clears the list and rowCacheByIndex together, since positions in one index the other. It
        /// then picks a display precision for each float column, adds every row and highlights the
        /// active one. Set stays disabled until a selection change enables it again.
        /// </summary>
        private void UpdateList()
        {
            // Erase list
            ListView.ListViewItemCollection l = lookupTableListView.Items;
            l.Clear();

            rowCacheByIndex.Clear();

            setButton.Enabled = false;

            // Number format for each column
            List<string> frontColumns = new List<string>();
            foreach (Column column in columns.byIndex)
            {
                if (column.type == Type.Float)
                {
                    // Each value is read through Cell.ToString with format F, which gives two
                    // decimals under en-US, and only the last digit is checked. Example: 2.50
                    // keeps 0, 2.51 gives 1, 2.52 gives 2, and 2.55 gives 3. The column takes the
                    // highest over all rows. An empty float prints blank, matches none of the
                    // endings, and so also gives 3.
                    int precision = 0;
                    foreach (Row row in lookupTable.Values)
                    {
                        string s = row.byName[column.name].ToString();
                        if (!s.EndsWith(@"0"))
                        {
                            if (s.EndsWith(@"1"))
                            {
                                if (precision < 1)
                                    precision = 1;
                            }
                            else if (s.EndsWith(@"2"))
                            {
                                if (precision < 2)
                                    precision = 2;
                            }
                            else
                                precision = 3;
                        }
                    }

                    // frontColumns holds one format per column in byIndex order: F0 to F3 for
                    // floats and an empty string otherwise. AddRow indexes it by column position.
                    frontColumns.Add(@"F" + precision.ToString());
                }
                else
                    frontColumns.Add(@"");
            }

            // BURSTMODE LINES FIRST!  THIS WAY HUMAN WHO IGNORE COLUMN LABELED "ENABLED" CAN SEE THE COMMANDS WE PLAY IN BURST MODE
            if (displayBurstRowsFirst && columns.key2 == @"BURST_ROW")
            {
                // Do burst mode lines first
                foreach (Row row in lookupTable.Values)
                {
                    // Rows whose BURST_ROW value is above 1 come first, then rows with value 1. A
                    // row with any other value, such as 0 or -1 for empty, is listed in neither
                    // pass.
                    if (columns.key2 != null && row.byName[columns.key2].i > 1)
                        AddRow(row, frontColumns);
                }
                // Do non-burst mode lines last
                foreach (Row row in lookupTable.Values)
                {
                    if (columns.key2 == null || row.byName[columns.key2].i == 1)
                        AddRow(row, frontColumns);
                }
            }
            else
            {
                // Otherwise every row is added in lookupTable's enumeration order.
                foreach (Row row in lookupTable.Values)
                    AddRow(row, frontColumns);
            }

            // ScrollToActive rereads the active key values from the device, so each full rebuild
            // also costs those serial reads.
            ScrollToActive();   
        }

        /// <summary>
        /// With no formats, floats use the default F format, so rows added by import or Add can
        /// show a different precision from rows loaded from the device.
        /// </summary>
        private void AddRow(Row row)    // Call to protect programmer from having to pass frontColumns parameter (using default == null)
        {
            AddRow(row, null);
        }

        /// <summary>
        /// Column 0 becomes the item text and columns 1..n-1 become sub-items, so a sub-item's
        /// index equals its Column.index. The loop runs to the list's header count, so the headers
        /// must already match the layout, as ReadFromLaser ensures. The cache entry is added before
        /// the item, so its key equals the new item's index.
        /// </summary>
        private void AddRow(Row row, List<string> frontColumns)
        {
            ListViewItem listViewItem;
            listViewItem = new ListViewItem(row.byName[columns.byIndex[0].name].ToString());       // Add the first one
            for (int column = 1; column < lookupTableListView.Columns.Count; column++)
            {
                Cell cell = row.byName[columns.byIndex[column].name];
                Type type = cell.type;
                if (type == Type.Int && cell.i == -1)
                    listViewItem.SubItems.Add(@"");
                else if (frontColumns != null)
                    listViewItem.SubItems.Add(cell.ToString(frontColumns[column]));
                else
                    listViewItem.SubItems.Add(cell.ToString());
            }
            rowCacheByIndex.Add(lookupTableListView.Items.Count, row);
            lookupTableListView.Items.Add(listViewItem);
        }

        /// <summary>
        /// Used by import for a row whose key already exists. A linear scan finds the item with
        /// matching key texts, then each column from index 2 on is compared against the device copy
        /// in lookupTable, and differing cells get the new text and turn red. Only the first
        /// matching item is changed, and columns 0 and 1 are not compared.
        /// </summary>
        private void UpdateList(Row row)  // Update a single item in the list from a single row object.  PERFORMANCE PIG
        {
            // This would throw KeyNotFoundException for an unknown key; both import callers check
            // ContainsKey before calling.
            Row cache = lookupTable[row.Key];

            foreach (ListViewItem listViewItem in lookupTableListView.Items)
            {
                // Keys are compared as displayed text, so item text 3 matches a key1 value of 3.
                if (listViewItem.Text == row.byName[columns.key1].ToString())
                {
                    if (columns.key2 == null || listViewItem.SubItems[1].Text == row.byName[columns.key2].ToString())
                    {
                        if (columns.key3 == null || listViewItem.SubItems[2].Text == row.byName[columns.key3].ToString())
                        {
                            for (int i = 2; i < lookupTableListView.Columns.Count; i++)
                            {
                                string name = columns.byIndex[i].name;
                                if (row.byName.ContainsKey(name))
                                {
                                    Cell cell = row.byName[name];
                                    Cell existing = cache.byName[name];
                                    string text = cell.ToString();
                                    // A cell is marked only when the imported value differs from
                                    // the value last read from the device. Equal values leave the
                                    // item untouched, even if the user had edited that cell.
                                    bool changed = false;
                                    switch (cell.type)
                                    {
                                        case Type.Int:
                                            if (cell.i == -1) text = @"";
                                            changed = (cell.i != existing.i);
                                            break;

                                        case Type.Float:
                                            changed = (cell.f != existing.f);
                                            break;

                                        case Type.String:
                                            changed = (cell.s != existing.s);
                                            break;
                                    }

                                    if (changed)
                                    {
                                        listViewItem.SubItems[i].Text = text;
                                        listViewItem.UseItemStyleForSubItems = false;
                                        listViewItem.SubItems[i].ForeColor = Color.White;
                                        // redItems grows only when a cell first turns red, so
                                        // importing the same change twice counts it once.
                                        if (listViewItem.SubItems[i].BackColor != Color.Red)
                                        {
                                            listViewItem.SubItems[i].BackColor = Color.Red;
                                            redItems++;
                                        }
                                    }
                                }
                            }
                            break;
                        }
                    }
                }
            }

            // Apply is enabled while any red cell is counted, including cells from earlier edits.
            applyButton.Enabled = (redItems > 0);
        }

        #endregion

        #region ScrollToActive/UpdateSelection

        /// <summary>
        /// Reads the active row's keys from the device. TABLE_INDEX is tried first, with
        /// LOOKUP_TABLE_ followed by the key1 name as the fallback; then the key2 and key3
        /// parameters are read the same way when those keys are used. Example: a key3 of MODE reads
        /// LOOKUP_TABLE_MODE into key3.
        /// </summary>
        private void ScrollToActive()
        {
            key1 = -1;
            key2 = -1;
            key3 = @"";
            if (!logger.iSerial.GetParam(@"TABLE_INDEX", out key1))
                logger.iSerial.GetParam(@"LOOKUP_TABLE_" + columns.key1, out key1);
            if (columns.key2 != null && !logger.iSerial.GetParam(@"LOOKUP_TABLE_" + columns.key2, out key2))
                logger.iSerial.GetParam(@"LOOKUP_TABLE_" + columns.key2, out key2);
            if (columns.key3 != null)
                logger.iSerial.GetParam(@"LOOKUP_TABLE_" + columns.key3, out key3);

            UpdateSelection(key1, key2, key3);
        }

        /// <summary>
        /// Finds the item whose text equals tableIndex and, where those keys are used, whose key2
        /// and key3 sub-items equal burstRow and key3. Its non-red sub-items turn white on blue,
        /// and the item is scrolled into view. Other items whose color is blue have their non-red
        /// sub-items restored.
        /// </summary>
        private void UpdateSelection(int tableIndex, int burstRow, string key3)
        {
            if (lookupTableListView.Items.Count <= 0)
                return;

            // Unselect all rows, remembering what active row color was (Will need this later)
            Color c = lookupTableListView.Items[0].BackColor;
            // The first item's colors are captured once, before any row is painted blue, and are
            // used as the restore colors. Red cells are skipped in both branches below, so
            // unapplied edits stay visible.
            if (!normalColorsSaved)
            {
                enabledForeColor = lookupTableListView.Items[0].ForeColor;
                enabledBackColor = c;
                normalColorsSaved = true;
            }

            activeRow = -1;
            for (int i = 0; i < lookupTableListView.Items.Count; i++)
            {
                if (lookupTableListView.Items[i].Text == tableIndex.ToString())
                {
                    // key2Column and key3Column pick which sub-items to compare; in the BURST_ROW
                    // layout key3Column is 1.
                    if ((columns.key2 == null || lookupTableListView.Items[i].SubItems[columns.key2Column].Text == burstRow.ToString())
                        && (columns.key3 == null || lookupTableListView.Items[i].SubItems[columns.key3Column].Text == key3))
                    {
                        activeRow = i;
                        foreach (ListViewItem.ListViewSubItem subItem in lookupTableListView.Items[i].SubItems)
                        {
                            if (subItem.BackColor != Color.Red)
                            {
                                subItem.BackColor = Color.Blue;
                                subItem.ForeColor = Color.White;
                                lookupTableListView.EnsureVisible(i);
                            }
                        }
                        // continue skips the restore step for the active item. When several items
                        // match, each is painted, and activeRow ends as the last one.
                        continue;
                    }
                }

                // ListViewItem.BackColor reflects the item's first sub-item, so this detects a
                // previously highlighted row unless its first cell is red.
                if (lookupTableListView.Items[i].BackColor == Color.Blue)
                {
                    foreach (ListViewItem.ListViewSubItem subItem in lookupTableListView.Items[i].SubItems)
                    {
                        if (subItem.BackColor != Color.Red)
                        {
                            subItem.BackColor = enabledBackColor;
                            subItem.ForeColor = enabledForeColor;
                        }
                    }
                }
            }
        }
        #endregion

        #region Import/Export

        /// <summary>
        /// The reader is chosen by file name only: names ending in mdt, in any case, go to the
        /// tab-text reader, and everything else is opened through Excel.
        /// </summary>
        private void Import(string pFileName)
        {
            if (pFileName.ToLower().EndsWith(@"mdt"))
                ImportFromCSV(pFileName);
            else
                ImportFromExcel(pFileName);
        }

        /// <summary>
        /// Reads a file laid out as ToString writes it: a Description= line, a File name= or Serial
        /// number= line, and a line of tab-separated column names, with one blank line before it
        /// tolerated. Rows then follow, one per line, until end of file or a blank line. Rows with
        /// a known key update the list through UpdateList(Row); unknown keys are appended fully red
        /// with existsInLaser false.
        /// </summary>
        private void ImportFromCSV(string pFileName)
        {
            FileStream tFile = null;
            StreamReader reader = null;
            try
            {
                tFile = new FileStream(pFileName, FileMode.Open);

                reader = new StreamReader(tFile);
                // Surrounding tabs are trimmed from each header line before the prefix checks
                // below.
                string description = reader.ReadLine().Trim("\t".ToCharArray());
                string header = reader.ReadLine().Trim("\t".ToCharArray());
                string columnsString = reader.ReadLine().Trim("\t".ToCharArray());
                if (columnsString == @"")
                    columnsString = reader.ReadLine();
                // The column line must start with INDEX, TABLE_INDEX or the current first header,
                // which also accepts files saved after GetColumns renamed TABLE_INDEX to the key1
                // name.
                if (!description.StartsWith(@"Description=") || (!header.StartsWith(@"File name=") && !header.StartsWith(@"Serial number=")) || (!columnsString.StartsWith(@"INDEX")
                    && !columnsString.StartsWith(@"TABLE_INDEX") && !columnsString.StartsWith(lookupTableListView.Columns[0].Text)))
                {
                    MessageBox.Show(this, @"First three lines of file should be 'Description', 'File name', and 'Columns'", @"Invalid File", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                string[] cs = columnsString.Trim("\t".ToCharArray()).Split("\t".ToCharArray());
                // Types come from the current layout by name. A file column absent from it gets
                // Type.None, FromString stores nothing for it, and it shows as ?.
                Columns columns = GetColumns(cs, null);

                while (true)
                {
                    string rowString = reader.ReadLine();
                    if (rowString == null || rowString == @"")
                        break;

                    // Each row is parsed against the file's own column order, so cells are filled
                    // by name even if the file orders its columns differently.
                    Row row = new Row(columns);
                    // FromString reads these rows as tab-delimited only if they contain "KEY:" or a tab;
                    // otherwise it splits on commas.
                    if (row.FromString(rowString))
                    {
                        // Known keys are compared against device values and their changed cells
                        // turn red. Unknown keys become new rows with every cell red, adding one
                        // to redItems per column.
                        if (lookupTable.ContainsKey(row.Key))
                            UpdateList(row);
                        else
                        {
                            row.existsInLaser = false;
                            AddRow(row);
                            ListViewItem item = lookupTableListView.Items[lookupTableListView.Items.Count - 1];
                            item.UseItemStyleForSubItems = false;
                            for (int i = 0; i < item.SubItems.Count; i++)
                            {
                                item.SubItems[i].ForeColor = Color.White;
                                item.SubItems[i].BackColor = Color.Red;
                                redItems++;
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show(this, @"ERROR while decoding row", @"Invalid File", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        // Decoding stops at the first bad row; the rows before it stay in the
                        // list.
                        break;
                    }
                }
            }
            catch (EndOfStreamException)
            {
            }

            finally
            {
                // The reader and the stream are closed whether parsing finished, stopped early or
                // returned after the header check.
                if (reader != null)
                    reader.Close();
                if (tFile != null)
                    tFile.Close();
            }
        }

        /// <summary>
        /// Expects A1 to read Description: and A2 to read Columns:, column names across row 4 up to
        /// the first empty cell, and data from row 5 down to a fully empty row. Each row's cell
        /// texts are joined with commas and parsed by FromString, so floats are read as hex unless
        /// a cell holds a tab or KEY:.
        /// </summary>
        private void ImportFromExcel(string pFileName)
        {
            Microsoft.Office.Interop.Excel.Application application = null;
            try
            {
                // ApplicationClass starts Excel through COM. If creation fails, a message is shown
                // and nothing is imported.
                application = new Microsoft.Office.Interop.Excel.ApplicationClass();
            }
            catch (Exception)
            {
                MessageBox.Show(this, "Dude, you don't have Excel installed", @"u suck", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            if (application != null)
            {
                application.Visible = false;
                try
                {
                    Worksheet sheet = (Worksheet)application.Workbooks.Open(pFileName, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing).ActiveSheet;

                    if ((string)sheet.Cells[1, 1].Text == "Description:" && (string)sheet.Cells[2, 1].Text == "Columns:")
                    {
                        List<string> columnStrings = new List<string>();
                        // Row 4 is read left to right until the first blank cell, so a gap in the
                        // header ends the column list there.
                        while ((string)sheet.Cells[4, columnStrings.Count + 1].Text != "")
                            columnStrings.Add((string)sheet.Cells[4, columnStrings.Count + 1].Text);
                        Columns columns = GetColumns(columnStrings.ToArray(), null);

                        int row = 5;
                        bool ok = true;
                        while (true)
                        {
                            // A comma is added only once rowString is non-empty. Cells 3, blank
                            // and 5 give 3,,5, and a fully blank row gives an empty string, which
                            // ends the loop after row++.
                            string rowString = "";
                            for (int column = 1; column <= columnStrings.Count; column++)
                            {
                                if (rowString != "") rowString += @",";
                                rowString += (string)sheet.Cells[row, column].Text;
                            }
                            if (rowString != "")
                            {
                                Row tempRow = new Row(columns);
                                if (tempRow.FromString(rowString))
                                {
                                    if (lookupTable.ContainsKey(tempRow.Key))
                                        UpdateList(tempRow);
                                    else
                                    {
                                        tempRow.existsInLaser = false;
                                        AddRow(tempRow);
                                        ListViewItem item = lookupTableListView.Items[lookupTableListView.Items.Count - 1];
                                        item.UseItemStyleForSubItems = false;
                                        for (int i = 0; i < item.SubItems.Count; i++)
                                        {
                                            item.SubItems[i].ForeColor = Color.White;
                                            item.SubItems[i].BackColor = Color.Red;
                                            redItems++;
                                        }
                                    }
                                }
                                else
                                {
                                    MessageBox.Show(this, "ERROR while decoding row", "Waddaboot", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    ok = false;
                                }
                            }
                            row++;
                            if (!ok || rowString == "")
                                break;
                        }
                    }
                    else
                    {
                        MessageBox.Show(this, "Does not appear to be either an MDT file of a spreadsheet from this program.  No changes have been made.", @"What can of crab is this?", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                catch (COMException e)
                {
                    // The COM message text decides the prompt: a message containing locked gets
                    // its own message, and any other COM error shows the message text.
                    if (e.Message.Contains(@"locked"))     // "File locked for edit"
                    {
                        MessageBox.Show(this, @"Excuse me?  You're trying to OPEN a spreadsheet?  Who does that?  Closing Excel out and try again.", @"Excel hatin on stuff", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        MessageBox.Show(this, "Jesus H Frik, what is wrong with you?" + e.Message, @"Excel hatin on stuff", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                // Quit runs both after the import and after a handled COM error.
                application.Quit();
            }
            applyButton.Enabled = (redItems > 0);
        }

        /// <summary>
        /// Makes the selected row active on the device by sending NS with its keys and expecting an
        /// empty reply. If a BURST_ENABLED column exists, the row must show 1 there first. The
        /// highlight moves before the command is sent, so it shows the chosen row even if the
        /// device rejects the command.
        /// </summary>
        private void SetButton_Click(object sender, EventArgs e)
        {
            if (lookupTableListView.SelectedIndices.Count > 0)
            {
                if (columns.byName.ContainsKey(@"BURST_ENABLED") && lookupTableListView.Items[lookupTableListView.SelectedIndices[0]].SubItems[columns.byName[@"BURST_ENABLED"].index].Text != "1")
                    MessageBox.Show(this, "This row is not enabled.\nYou should probably stop wasting your time and enable it.", "SET", MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                {
                    // Key values are parsed from the displayed text: key2 from sub-item 1 and key3
                    // from its column's index.
                    key1 = int.Parse(lookupTableListView.Items[lookupTableListView.SelectedIndices[0]].Text);
                    if (columns.key2 != null)
                        key2 = int.Parse(lookupTableListView.Items[lookupTableListView.SelectedIndices[0]].SubItems[1].Text);
                    if (columns.key3 != null)
                        key3 = lookupTableListView.Items[lookupTableListView.SelectedIndices[0]].SubItems[columns.byName[columns.key3].index].Text;
                    UpdateSelection(key1, key2, key3);

                    // Example: keys 25, 2 and MODE with key1scale 10 give NS 2.5 2 MODE; with
                    // scale 1 they give NS 25 2 MODE.
                    string cmd = @"NS ";
                    if (key1scale == 1)
                        cmd += key1.ToString();
                    else
                    {
                        double val = key1;
                        val /= key1scale;
                        cmd += val.ToString(@"F1");
                    }
                    if (columns.key2 != null)
                        cmd += @" " + key2.ToString();
                    if (columns.key3 != null)
                        cmd += @" " + key3;
                    string response;
                    if (logger.iSerial.Transaction(cmd, out response))
                    {
                        // Any non-empty reply is treated as an error message from the device and
                        // shown to the user.
                        if (response != "")
                            MessageBox.Show(this, @"Err... went thru 'orrible prob: <" + response, @"SET", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                        MessageBox.Show(this, @"Error communicating with laser.", @"SET", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }


        /// <summary>
        /// Offers three exports of the same ToString text: a new Excel sheet filled through the
        /// clipboard, the clipboard itself, or an .mdt file.
        /// </summary>
        private void exportButton_Click(object sender, EventArgs e)
        {
            DataTableExportForm inputForm = new DataTableExportForm(this.Font);
            inputForm.Text = @"Export Table";
            inputForm.graphsCheckBox.Visible = false;
            inputForm.Location = new System.Drawing.Point(Left + 20, Top + 20);
            inputForm.StartPosition = FormStartPosition.Manual;
            if (inputForm.ShowDialog(this) == DialogResult.OK)
            {
                if (inputForm.excelRadioButton.Checked)
                    SaveExcel();
                else if (inputForm.copyDataRadioButton.Checked)
                    SaveClipboard();
                else if (inputForm.saveDataRadioButton.Checked)
                    SaveFile();
            }
        }

        /// <summary>
        /// Switches the thread to en-US and rebuilds the list so numbers are displayed with a dot
        /// decimal before copying. It then pastes the ToString text into a new workbook through the
        /// clipboard, autofits the columns and shows Excel. Afterwards the original culture is
        /// restored and the list is rebuilt again.
        /// </summary>
        private void SaveExcel()
        {
            CultureInfo prevCulture = null;
            if (Thread.CurrentThread.CurrentCulture.Name != @"en-US")
            {
                // This thread needs to temporarily use the "en-US" culture in order for export to succeed.
                prevCulture = Thread.CurrentThread.CurrentCulture;
                Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(@"en-US");

                UpdateList();
            }

            Microsoft.Office.Interop.Excel.Application application = null;
            try
            {
                application = new Microsoft.Office.Interop.Excel.ApplicationClass();
            }
            catch (Exception)
            {
                MessageBox.Show(this, "Dude, you don't have Excel installed", @"LEAVE YOUR USERS BEHIND", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            if (application != null)
            {
                application.Visible = false;
                try
                {
                    Microsoft.Office.Interop.Excel.Worksheet worksheet = (Worksheet)application.Workbooks.Add(XlWBATemplate.xlWBATWorksheet).Worksheets[1];
                    worksheet.Name = @"Lookup Table";
                    // The clipboard is overwritten with the table text and cleared after pasting,
                    // so whatever it held before is gone.
                    SaveClipboard();
                    worksheet.Paste(worksheet.Cells[1, 1], false);
                    System.Windows.Forms.Clipboard.Clear();
                    worksheet.Columns.AutoFit();
                    application.Visible = true;
                }
                catch (COMException e)
                {
                    if (e.Message.Contains(@"locked"))     // "File locked for edit"
                    {
                        MessageBox.Show(this, @"You need to remove the spreadsheet from the current location and/or close Excel. ;)", @"Excel hatin on stuff", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        MessageBox.Show(this, "Something went wrong while running Excel" + e.Message, @"Excel hatin on stuff", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            if (prevCulture != null)
            {
                Thread.CurrentThread.CurrentCulture = prevCulture;
                UpdateList();
            }
        }

        /// <summary>
        /// Copies the same text that SaveFile writes and that ImportFromCSV reads back.
        /// </summary>
        private void SaveClipboard()
        {
            this.CopyToClipboard(ToString());
        }

        /// <summary>
        /// Writes ToString to the chosen file with StreamWriter's default UTF-8 encoding. Open,
        /// write and close errors each show a message, and a failed open ends the method without
        /// writing.
        /// </summary>
        private void SaveFile()
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = @"MDT file (*.mdt)|*.mdt|All files (*.*)|*.*";
            dialog.FilterIndex = 1;
            dialog.RestoreDirectory = true;

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                StreamWriter writer = null;
                try
                {
                    writer = new StreamWriter(dialog.FileName);
                }
                catch (IOException ex)
                {
                    MessageBox.Show(this, "Machine may have died while file was open.\n" + ex.Message, @"BAD CONNECTION", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                try
                {
                    writer.Write(ToString());
                }
                catch (IOException ex)
                {
                    MessageBox.Show(this, "Machine may have died while file was open.\n" + ex.Message, @"BAD CONNECTION", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                try
                {
                    writer.Close();
                    writer.Dispose();
                }
                catch (IOException ex)
                {
                    MessageBox.Show(this, "ok java rookie, something bad happened while closing files" + ex.Message, @"BAD CONNECTION", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        #region ToString

        /// <summary>
        /// Builds the text used by clipboard export and file save: header fields, column names,
        /// then each row, each cell ending in a tab.
        /// </summary>
        public override string ToString()               // From table to table file
        {
            StringBuilder sb = new StringBuilder();
            string productDescription = logger.productDescription;
            string serialNumber = logger.serialNumber;

            // One line per header field, the column line and each row, as ImportFromCSV reads them.
            sb.AppendLine(@"Description=" + productDescription);
            sb.AppendLine(@"Serial number=" + serialNumber);

            // Header names come from the list view, so a renamed TABLE_INDEX column is written
            // under its key1 name, which ImportFromCSV accepts as the current first column.
            foreach (ColumnHeader column in lookupTableListView.Columns)
            {
                sb.Append(column.Text);
                sb.Append('\t');
            }
            sb.AppendLine();
            // Values are written exactly as displayed, including each float column's chosen
            // precision. Blank ints stay blank, and FromString reads them back as -1.
            int e = lookupTableListView.Items.Count;
            for (int i = 0; i < e; i++)
            {
                sb.Append(lookupTableListView.Items[i].Text);
                sb.Append('\t');

                int f = lookupTableListView.Items[i].SubItems.Count;
                for (int j = 1; j < f; j++)
                {
                    sb.Append(lookupTableListView.Items[i].SubItems[j].Text);
                    sb.Append('\t');
                }
                sb.AppendLine();
            }
            return sb.ToString();
        }

        #endregion

        #endregion

        #region ToolStrips

        /// <summary>
        /// The chosen name goes to Import, which picks the reader by file name rather than by the
        /// filter used.
        /// </summary>
        private void ImportClick(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = @"MDT and XLS files (*.mdt, *.xls)|*.mdt;*.xls|All files (*.*)|*.*";
            dialog.FilterIndex = 0;

            if (dialog.ShowDialog(this) == DialogResult.OK)
                Import(dialog.FileName);
        }

        private void UpdateListClick(object sender, EventArgs e)
        {
            UpdateList();
        }
        #endregion

        #region LaserDataReceived

        /// <summary>
        /// Runs for each batch of values the logger raises; calls from other threads are passed to
        /// the UI thread with a blocking Invoke. It tracks the active row keys from the
        /// TABLE_INDEX, key1, key2 and key3 parameters. For parameters shaped ADD:key:column, it
        /// writes the value into the matching row and cell. After the loop it rehighlights once if
        /// the keys changed, and rereads the table if an ADD: key named an unknown row.
        /// </summary>
        public void OnNewData(LogDataList paramsList)
        {
            // The recursive call on the UI thread repeats these checks, so an update queued just
            // before close is dropped.
            if (this.IsDisposed || newDataDelegate == null)
                return;

            if (this.InvokeRequired)
            {
                DataLogger.NewDataDelegate d = new DataLogger.NewDataDelegate(OnNewData);
                this.Invoke(d, new object[] { paramsList });
                return;
            }

            if (paramsList != null)
            {
                bool matchesChanged = false;
                bool readAgain = false;
                // column2 and column3 become LOOKUP_TABLE_ followed by the key name; with a key
                // unused they remain the bare prefix.
                string column2 = @"LOOKUP_TABLE_";
                if (columns.key2 != null)
                    column2 += columns.key2;
                string column3 = @"LOOKUP_TABLE_";
                if (columns.key3 != null)
                    column3 += columns.key3;
                foreach (LogData logData in paramsList)
                {
                    // Once TABLE_INDEX has appeared in any batch, it stays the only source for
                    // key1 for the life of the form, since nothing resets the flag.
                    tableIndexReported |= (logData.param == @"TABLE_INDEX");
                    if (logData.text != null)
                    {
                        // Change the new active row
                        if (logData.dataValid && (logData.param == @"TABLE_INDEX" || (!tableIndexReported && logData.param == columns.key1)))
                        {
                            if (key1 != logData.data)
                            {
                                matchesChanged = true;
                                key1 = (int) logData.data;
                                continue;
                            }
                        }
                        if (logData.dataValid && (logData.param == column2 || logData.param == columns.key2))
                        {
                            if (key2 != logData.data)
                            {
                                matchesChanged = true;
                                key2 = (int) logData.data;
                                continue;
                            }
                        }
                        if (logData.param == column3 && key3 != logData.text)
                        {
                            matchesChanged = true;
                            key3 = logData.text;
                        }
                        else if (!logData.assumedValue && logData.param.StartsWith(@"ADD:"))
                        {
                            // Fill in the data where it belongs
                            string[] splits = logData.param.Split(':');   // break into key1:key2:...:columnName
                            // count is 2, for the ADD prefix and the column name, plus one per key
                            // in use. Example: keys TABLE_INDEX and MODE with ADD:3:abc:POWER
                            // split into 4 parts, which builds the key 3-ABC and the column POWER.
                            int count = 2;
                            if (columns.key1 != null) count++;
                            if (columns.key2 != null) count++;
                            if (columns.key3 != null) count++;

                            if (splits.Length == count)
                            {
                                string key = @"";
                                // The column name is used as sent, without upper-casing, for the
                                // byName lookup below.
                                string tableColumn = splits[count - 1];
                                int i = 1;
                                if (columns.key1 != null)
                                    key += splits[i++].ToUpper();
                                if (columns.key2 != null)
                                    key += @"-" + splits[i++].ToUpper();
                                if (columns.key3 != null)
                                    key += @"-" + splits[i++].ToUpper();

                                if (lookupTable.ContainsKey(key))
                                {
                                    Row row = lookupTable[key];
                                    if (columns.byName.ContainsKey(tableColumn))
                                    {
                                        Column column = columns.byName[tableColumn];

                                        int j;
                                        // The list position is found by scanning rowCacheByIndex
                                        // for the key, because lookupTable stores no position. j
                                        // then indexes Items directly, since AddRow keeps the two
                                        // aligned.
                                        for (j = 0; j < rowCacheByIndex.Count; j++)
                                        {
                                            if (rowCacheByIndex[j].Key == key)
                                                break;
                                        }
                                        if (j < rowCacheByIndex.Count)
                                        {
                                            ListViewItem.ListViewSubItem subItem = lookupTableListView.Items[j].SubItems[column.index];
                                            // A cell the user has not edited is always updated.
                                            // For a red cell the user is asked, and the device
                                            // value is applied only when the answer is Yes.
                                            if (subItem.BackColor != Color.Red || MessageBox.Show(this, "Laser may have changed a value you were working on." + "\n" + @"This is the current value on laser for '" + key + @"-" + tableColumn + @"': " + logData.text + "\n" + "\n" + @"Update your sheet w/ new values?", @"yiieeaa", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                            {
                                                // The Row here is the same object cached for the
                                                // list item, so the value stored below also moves
                                                // the baseline that UpdateList(Row) compares
                                                // against.
                                                if (row.byName.ContainsKey(tableColumn))
                                                {
                                                    Cell cell = row.byName[tableColumn];
                                                    switch (cell.type)
                                                    {
                                                        case Type.String:
                                                            cell.s = logData.text;
                                                            break;

                                                        case Type.Int:
                                                            cell.i = (int)logData.data;
                                                            break;

                                                        case Type.Float:
                                                            cell.f = logData.data;
                                                            break;
                                                    }
                                                    // The text is refreshed with the default format, so
                                                    // a float cell may change precision from its column
                                                    // format. A red cell the user chose to update goes
                                                    // back to normal colors and leaves the red count.
                                                    subItem.Text = cell.ToString();
                                                    if (subItem.BackColor == Color.Red)
                                                    {
                                                        subItem.BackColor = enabledBackColor;
                                                        subItem.ForeColor = enabledForeColor;
                                                        redItems--;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else if (!readAgain && !enabling && redItems == 0)
                                    // Fill it in when the rows have been refreshed
                                    readAgain = true;
                            }
                        }
                    }
                }
                // UpdateSelection runs once per batch, however many keys changed.
                if (matchesChanged)
                    UpdateSelection(key1, key2, key3);

                // A reread happens at most once per batch, after the rehighlight. It comes only
                // from an ADD: row not in the table while nothing is red and no apply runs, so
                // unapplied edits in the list are not replaced.
                if (readAgain)
                    ReadFromLaser();
            }
        }

        #endregion

        #region ListViewItemEvents

        // Set is enabled when the selected row is not the active row
        private void ListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lookupTableListView.SelectedIndices.Count > 0)
            {
                // The selection is compared with the active keys as text, with key2 read from
                // sub-item 1 and key3 from sub-item 2.
                setButton.Enabled =
                (
                    lookupTableListView.Items[lookupTableListView.SelectedIndices[0]].Text != key1.ToString()
                    || (columns.key2 != null && lookupTableListView.Items[lookupTableListView.SelectedIndices[0]].SubItems[1].Text != key2.ToString())
                    || (columns.key3 != null && lookupTableListView.Items[lookupTableListView.SelectedIndices[0]].SubItems[2].Text != key3)
                );
            }
            else
                setButton.Enabled = false;
        }

        #endregion

        #region Apply (Commit)

        /// <summary>
        /// Starts applyProcess on a new thread after disabling Export, Apply and Refresh and
        /// relabeling Close as Cancel; enabling blocks a second start until the worker finishes. If
        /// any cached row is not yet on the device, the user is asked once before continuing.
        /// </summary>
        protected virtual void applyButton_Click(object sender, EventArgs e)
        {
            if (!enabling)       // Ignore while a previous apply is still running
            {
                bool change = true;
                if (change)
                {
                    foreach (Row rowCache in rowCacheByIndex.Values)
                    {
                        bool alreadyInLaser = rowCache.existsInLaser;
                        if (!alreadyInLaser)
                        {
                            // One prompt covers all new rows; break stops at the first one found,
                            // whatever the answer.
                            if (MessageBox.Show(this, "There are new fields that may have been added.  You must restart machine and get updated software before you can commit these rows.  Continue anyway?", @"Apply", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
                                change = false;
                            break;
                        }
                    }
                }

                if (change)
                {
                    Thread commitLines = new Thread(new ThreadStart(applyProcess));
                    stopProcess = false;
                    enabling = true;
                    exportButton.Enabled = false;
                    applyButton.Enabled = false;
                    refreshButton.Enabled = false;
                    closeButton.Text = @"Cancel";
                    commitLines.Start();
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread in two phases. First it sends ADD_LOOKUP_TABLE_ROW with the
        /// keys of each row not yet on the device. Then it walks every item and sends
        /// LOOKUP_TABLE_ROW with the keys, column name and value for each red cell, retrying
        /// failures once. Last it raises readKeysEvent if a key changed and runs
        /// ApplyProcessCleanup2.
        /// </summary>
        private void applyProcess()
        {
            string response;

            // Add new rows
            foreach (KeyValuePair<int, Row> pair in rowCacheByIndex)
            {
                int key = pair.Key;
                Row row = pair.Value;

                // But only do it if it's not in there yet
                bool existsInLaser = row.existsInLaser;
                if (!existsInLaser)        // New line added to listView
                {
                    string command = @"ADD_LOOKUP_TABLE_ROW" + CommandPrefix(row);

                    // Success needs the transaction to succeed and the reply to be empty. Only
                    // then is the row marked as on the device and its key cells cleared of red,
                    // one redItems per key; its other cells stay red for the second phase.
                    if (logger.iSerial.Transaction(command, out response) && response == "")
                    {
                        row.existsInLaser = true;
                        changedRowKey = true;
                        // key here is the list position taken from rowCacheByIndex, not a row key.
                        ListViewItem listViewItem = lookupTableListView.GetItem(key);
                        if (columns.key1 != null)
                        {
                            listViewItem.SubItems[columns.byName[columns.key1].index].ForeColor = enabledForeColor;
                            listViewItem.SubItems[columns.byName[columns.key1].index].BackColor = enabledBackColor;
                            redItems--;
                        }
                        if (columns.key2 != null)
                        {
                            listViewItem.SubItems[columns.byName[columns.key2].index].ForeColor = enabledForeColor;
                            listViewItem.SubItems[columns.byName[columns.key2].index].BackColor = enabledBackColor;
                            redItems--;
                        }
                        if (columns.key3 != null)
                        {
                            listViewItem.SubItems[columns.byName[columns.key3].index].ForeColor = enabledForeColor;
                            listViewItem.SubItems[columns.byName[columns.key3].index].BackColor = enabledBackColor;
                            redItems--;
                        }
                    }
                    else
                    {
                        string s = "Could not add table row:\n\tCOMMAND = " + command + "\n\tRESPONSE = " + response + "\"";
                        // Cancel stops both phases. OK skips this row, which stays marked as not
                        // on the device, and continues.
                        if (CancelApplyProcess(s) == DialogResult.Cancel)
                        {
                            stopProcess = true;
                            break;
                        }
                    }
                }
            }

            // Change cells in red rows that were not just added
            int maxCount = 0;
            
            // maxCount counts red cells found on the first pass over all rows. Zero means nothing
            // was red, which is used below to reset a stale redItems.
            for (int row = 0; row < lookupTableListView.Items.Count && !stopProcess; row++)
            {
                ListViewItem listViewItem = lookupTableListView.GetItem(row);
                int fixRedsCount = 0;
                // Each item gets a first pass, plus a second pass only if some cells stayed red;
                // tryCount 3 always ends the loop. Example: a row with three red cells where one
                // reply is non-empty leaves fixRedsCount at 1, so the second pass resends every
                // still-red cell of that row.
                for (int tryCount = 1; !stopProcess && tryCount == 1 || (tryCount == 2 && fixRedsCount > 0); tryCount++)   // A second pass retries the cells that failed on the first pass
                {
                    fixRedsCount = 0;
                    for (int column = 0; !stopProcess && column < lookupTableListView.Columns.Count; column++)
                    {
                        if (listViewItem.SubItems[column].BackColor == Color.Red)
                        {
                            if (tryCount == 1)
                                maxCount++;
                            fixRedsCount++;
                            response = "";

                            // Build the command we want to send to iSerial and the messages to the user if it goes wrong
                            Row rowCache = rowCacheByIndex[row];
                            // CommandPrefix takes the keys from the cached Row, so an edited key
                            // cell is addressed by its old key until it is applied. After that,
                            // the cache holds the new key, and later cells of the row use it.
                            // Example: row 3 with POWER edited to 1.5 sends LOOKUP_TABLE_ROW 3
                            // POWER 1.5.
                            string command = @"LOOKUP_TABLE_ROW" + CommandPrefix(rowCache) + @" ";

                            // Changing a key column changes the row key
                            if (lookupTableListView.Columns[column].Text == columns.key1)
                            {
                                changedRowKey = true;
                            }
                            else if (lookupTableListView.Columns[column].Text == columns.key2)
                            {
                                changedRowKey = true;
                            }
                            else if (lookupTableListView.Columns[column].Text == columns.key3)
                            {
                                changedRowKey = true;
                            }

                            command += lookupTableListView.Columns[column].Text;                // Start with the column name
                            // A blank numeric cell sends a # in place of a value. A blank string
                            // cell sends only a space after the column name.
                            if (listViewItem.SubItems[column].Text == "" && (columns.byIndex[column].type == Type.Float || columns.byIndex[column].type == Type.Int))                                            // If column is for a numerical value and row item is blank
                            {
                                command += @" #";                       // Use disable column entry command
                            }
                            else
                            {
                                if (listViewItem.SubItems[column].Text.Contains(" "))       // If values have spaces, quotes around the values!
                                    command += " \"" + listViewItem.SubItems[column].Text + "\"";
                                else
                                    command += @" " + listViewItem.SubItems[column].Text;
                            }
                            logger.iSerial.Transaction(command, out response);

                            // After a cancel, the reply is discarded and the cell stays red.
                            if (!stopProcess)
                            {
                                if (response == "")
                                {
                                    // If this is the table row index, and somebody changed its label from TABLE_INDEX to whatever, need to note that we changed key1
                                    if (lookupTableListView.Columns[column].Text.ToUpper() == @"TABLE_INDEX")
                                    {
                                        changedRowKey = true;
                                    }
                                    // Colors are copied from sub-item 0 of the same item, which is
                                    // handled first in each pass.
                                    listViewItem.SubItems[column].ForeColor = listViewItem.SubItems[0].ForeColor;
                                    listViewItem.SubItems[column].BackColor = listViewItem.SubItems[0].BackColor;
                                    redItems--;
                                    fixRedsCount--;

                                    // When row gets removed from red-list, we need to make sure cached value matches what we want as new laser value.
                                    if (lookupTableListView.Columns[column].Text.ToUpper() == columns.key1)
                                    {
                                        rowCacheByIndex[row].byName[columns.key1].i = int.Parse(listViewItem.SubItems[column].Text);
                                    }
                                    else if (lookupTableListView.Columns[column].Text.ToUpper() == columns.key2)
                                    {
                                        rowCacheByIndex[row].byName[columns.key2].i = int.Parse(listViewItem.SubItems[column].Text);
                                    }
                                    else if (lookupTableListView.Columns[column].Text.ToUpper() == columns.key3)
                                    {
                                        rowCacheByIndex[row].byName[columns.key3].s = listViewItem.SubItems[column].Text;
                                    }
                                }
                                else if (tryCount > 1)    // Usually, laser provides perfectly valid response.  This is just fail-safe stuff.
                                {
                                    string s = "Could not update table row\n\tCOLUMN = " + lookupTableListView.Columns[column].Text + "\n\tVALUE = " + listViewItem.SubItems[column].Text + "\n\tRESPONSE = " + response + "\"";
                                    if (CancelApplyProcess(s) == DialogResult.Cancel)
                                        stopProcess = true;
                                }
                            }
                        }
                    }
                }
            }

            // No red cells were found, so the red count is stale
            if (!stopProcess && redItems > 0 && maxCount == 0)
            {
                redItems = 0;
            }

            // enabling is cleared before readKeysEvent and the cleanup run. readKeysEvent is
            // raised on this worker thread, so handlers that touch controls must marshal
            // themselves; the cleanup switches to the UI thread on its own.
            RefreshDelegate apc = new RefreshDelegate(ApplyProcessCleanup2);
            enabling = false;

            if(changedRowKey && readKeysEvent != null)
                readKeysEvent();

            apc();
        }

        private delegate DialogResult ShowMessageDelegate(string text);
        /// <summary>
        /// Shows an OK/Cancel error box on the UI thread, invoking itself there when called from
        /// the worker, and returns the choice. Abort is returned when the form is already disposed,
        /// and the callers, which test only for Cancel, treat that like OK.
        /// </summary>
        private DialogResult CancelApplyProcess(string text)        // Invoke ok version.  Text includes beginning stuff and error text
        {
            DialogResult result = DialogResult.Abort;
            if (this.IsDisposed)   // this function could have started in worker thread only to find form no longer exists by the time it gets here
                return result;
            if (this.InvokeRequired)
            {
                ShowMessageDelegate showMessage = new ShowMessageDelegate(CancelApplyProcess);
                result = (DialogResult)this.Invoke(showMessage, new object[] { text });
            }
            else
                result = MessageBox.Show(this, text, "Yo, Man", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
            return result;       // Option to cancel
        }


        private delegate void RefreshDelegate();
        /// <summary>
        /// Restores the buttons on the UI thread. Apply is enabled again only if red cells remain,
        /// for example after a cancel or a failed cell. When a key changed, the table is reread so
        /// the list and lookupTable show the device's new keys, and changedRowKey is cleared after
        /// the reread.
        /// </summary>
        private void ApplyProcessCleanup2()
        {
            if (this.IsDisposed)   // this function could have started in worker thread only to find form no longer exists by the time it gets here
                return;

            if (this.InvokeRequired)
            {
                RefreshDelegate apc = new RefreshDelegate(ApplyProcessCleanup2);
                this.Invoke(apc);
                return;
            }
            applyButton.Enabled = (redItems > 0);
            exportButton.Enabled = true;
            refreshButton.Enabled = true;
            closeButton.Text = @"Close";
            if (changedRowKey)      // Refresh the display b/c a key list no longer matches what the laser has
            {
                ReadFromLaser();
                changedRowKey = false;
            }
        }

        #region CommandPrefix
        /// <summary>
        /// Example: keys 3 and 2 with key3 low power yield 3 2 "low power" preceded by a space. The
        /// leading space lets callers append the result directly after the command name.
        /// </summary>
        protected string CommandPrefix(Row row)     // Returns text for key1, key2, key3
        {
            string command = @" ";
            string key = row.byName[columns.key1].ToString();
            command += key.Contains(" ") ? ("\"" + key + "\"") : key;
            if (columns.key2 != null)
            {
                key = row.byName[columns.key2].ToString();
                command += @" " + (key.Contains(" ") ? ("\"" + key + "\"") : key);
            }
            if (columns.key3 != null)
            {
                key = row.byName[columns.key3].ToString();
                command += @" " + (key.Contains(" ") ? ("\"" + key + "\"") : key);
            }

            return command;
        }
        #endregion
        #endregion

        #region AddRow()
        /// <summary>
        /// Builds the existing keys, indexed by list position, for LookupTableAddForm and places
        /// the dialog near this form. On OK it appends a new row with every cell red and
        /// existsInLaser false. The new row's keys come from the dialog; for its other columns,
        /// byName receives the same Cell objects as the row chosen by copyFrom, not copies.
        /// </summary>
        private void AddClick(object sender, EventArgs e)
        {
            string[] existingKeys = new string[rowCacheByIndex.Count];
            foreach (KeyValuePair<int, Row> pair in rowCacheByIndex)
            {
                // Entries read key1,key2; when key3 is non-blank, a comma and a leading quote come
                // before it, so an entry looks like 3,2 or 3,2,"abc.
                existingKeys[pair.Key] = string.Format(@"{0},{1}", pair.Value.byName[columns.key1], pair.Value.byName[columns.key2]);
                if (columns.key3 != null)
                {
                    string key3 = pair.Value.byName[columns.key3].ToString();
                    if (key3.Length > 0)
                        existingKeys[pair.Key] += ",\"" + key3;
                }
            }

            using (LookupTableAddForm form = new LookupTableAddForm(columns.key1, columns.key2, columns.key3, existingKeys))
            {
                form.Icon = this.Icon;
                form.StartPosition = FormStartPosition.Manual;
                // The dialog opens 20 pixels in from the left edge and 60 above the bottom of this
                // form. If its height would pass the bottom of that screen's working area, it
                // moves to 20 pixels inside this form's top-left corner.
                int x = Left + 20, y = Bottom - 60;         // Place the Add box near the bottom of this form
                System.Drawing.Rectangle r = System.Windows.Forms.Screen.GetWorkingArea(new System.Drawing.Point(x,y));
                if (y + form.Height > r.Bottom)     // If the dialog does not fit on monitor, then move it over a little
                {
                    y = Top + 20;
                    x = Left + 20;
                }
                form.Location = new System.Drawing.Point(x, y);
    
                if (form.ShowDialog() == DialogResult.OK)
                {
                    Row row = new Row(columns);
                    row.byName[columns.key1].i = form.key1;
                    row.byName[columns.key2].i = form.key2;
                    if (columns.key3 != null)
                        row.byName[columns.key3].s = form.key3;

                    // A copyFrom at or beyond the cache size means there is no source row, and
                    // only the key cells are set.
                    if (form.copyFrom < rowCacheByIndex.Count)      // Copy the other columns from the chosen row
                    {
                        // Copy the data
                        foreach (KeyValuePair<string, Cell> pair in rowCacheByIndex[form.copyFrom].byName)
                        {
                            string key = pair.Key;
                            if (key != columns.key1 && key != columns.key2 && key != columns.key3)          // Only the keys are different
                            {
                                Cell cell = pair.Value;
                                row.byName[key] = cell;
                            }
                        }
                    }

                    row.existsInLaser = false;
                    AddRow(row);
                    applyButton.Enabled = true;
                    ListViewItem item = lookupTableListView.Items[lookupTableListView.Items.Count - 1];
                    item.UseItemStyleForSubItems = false;
                    for (int i = 0; i < item.SubItems.Count; i++)
                    {
                        item.SubItems[i].ForeColor = Color.White;
                        item.SubItems[i].BackColor = Color.Red;
                        redItems++;
                    }
                }
            }
        }
        #endregion

        #region Inline editing

        /// <summary>
        /// Inline editing is allowed only at Super access level or above, and negative sub-item
        /// indexes are ignored. The hidden textBox from the designer is the editor passed to
        /// StartEditing.
        /// </summary>
        void listView_SubItemClicked(object sender, SubItemEventArgs e)
        {
            if (e.SubItem < 0)
                return;
            if (logger.accessLevel >= DataLogger.AccessLevelType.Super)
            {
                lookupTableListView.StartEditing(textBox, e.Item, e.SubItem);
            }
        }

        /// <summary>
        /// Checks the edited text by column type. Strings always pass; ints and floats must parse
        /// with the current culture, or the edit is cancelled. A column of Type.None is neither
        /// accepted nor cancelled, so its cell is not marked. An accepted edit turns the cell red
        /// even if the text is unchanged, but adds to redItems only the first time.
        /// </summary>
        void listView_SubItemEndEditing(object sender, SubItemEndEditingEventArgs e)
        {
            bool ok = false;
            if (!e.Cancel)
            {
                // A sub-item index equals its column's position, as AddRow builds items.
                Column column = columns.byIndex[e.SubItem];
                if (column.type == Type.String)
                    ok = true;
                else if (column.type == Type.Int)
                {
                    if (e.SubItem >= 0)
                    {
                        int i;
                        if (Int32.TryParse(e.DisplayText, out i)) ok = true;
                        else e.Cancel = true;
                    }
                }
                else if (column.type == Type.Float)
                {
                    if (e.SubItem >= 0)
                    {
                        float f;
                        if (Single.TryParse(e.DisplayText, out f)) ok = true;
                        else e.Cancel = true;
                    }
                }
            }

            if (ok)
            {
                // Row may have just changed colors
                e.Item.UseItemStyleForSubItems = false;
                e.Item.SubItems[e.SubItem].ForeColor = Color.White;
                if (e.Item.SubItems[e.SubItem].BackColor != Color.Red)
                {
                    e.Item.SubItems[e.SubItem].BackColor = Color.Red;
                    redItems++;
                }
                applyButton.Enabled = true;
            }
        }
        #endregion
        #endregion

    }

    #endregion
}
