/*
 * Shows logged readings as a list grid with one row per timestamp and one column per parameter,
 * and exports the grid as tab-separated text, a file or an Excel workbook. BuildColumns sets up
 * the columns and a map from parameter ID to column, and ReadFromDatabase then starts a worker
 * thread that fills the grid from the database. The worker gets the row timestamps, reads each
 * parameter's readings, matches them to rows, and may copy values down into gaps. It builds all
 * rows off-screen and hands them to the list in one batch. isLoading, reloadPending and dataReady
 * are shared between callers and the worker, so a request made during a load causes one more pass
 * rather than a second thread.
 */
using System;
using System.Runtime.InteropServices;
using System.Data.SqlServerCe;
using System.Threading;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Text;
using System.IO;
using System.Globalization;
using static BaseGui.SqlCeWrapper;
using DraveLia;

namespace BaseGui
{
    /// <summary>
    /// A list view whose rows are timestamps and whose columns after the first are parameter
    /// values; the timeStamps list is kept index-aligned with the rows, so row i shows
    /// timeStamps[i].
    /// </summary>
    [ComVisible(false)]
    public class DataTableControl : MyListView
    {

        /// <summary>
        /// Designer container, created in InitializeComponent and disposed in Dispose.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Maps a parameter ID to its list column; values start at 1 because column 0 holds the
        /// timestamp, and only Normal parameters get an entry.
        /// </summary>
        private Dictionary<int, int> viewColumnsDictionary = new Dictionary<int, int>();
        public BaseGuiForm baseGuiForm;
        /// <summary>
        /// -1 until a caller sets it; the load queries and the export headers use it to pick the
        /// product, and it is compared with the live logger's systemID.
        /// </summary>
        public int systemID = -1;
        public DateTime viewDataFrom;
        public DateTime viewDataTo;
        /// <summary>
        /// Passed unchanged to GetTimeStamps when the row timestamps are fetched.
        /// </summary>
        public int period;
        /// <summary>
        /// When true the rows run from viewDataFrom up to DateTime.Now and viewDataTo is not used;
        /// when false they stop at viewDataTo.
        /// </summary>
        public bool viewNewData = true;
        /// <summary>
        /// When true a column's last value is repeated down into rows that have no reading of their
        /// own.
        /// </summary>
        public bool fillDown = true;
        /// <summary>
        /// Only applies with fillDown: real readings are then drawn in blue, while copied-down
        /// values stay black.
        /// </summary>
        public bool useColor;
        /// <summary>
        /// Row timestamps, in the same order as Items; FindNearestIndex, ToString and the Excel
        /// chart ranges all index into it.
        /// </summary>
        internal List<DateTime> timeStamps = new List<DateTime>();

        /// <summary>
        /// Set while a worker thread is loading; ReadFromDatabase checks it so that a second thread
        /// is not started.
        /// </summary>
        internal bool isLoading = false;
        /// <summary>
        /// Set by ReadFromDatabase during a load; the worker stops its current pass early and
        /// repeats the whole load.
        /// </summary>
        internal bool reloadPending = false;
        /// <summary>
        /// Passed by ref to GetTimeStamps, so that call can change it; when false the worker stops
        /// reading and does not repeat.
        /// </summary>
        internal bool dataReady = true;

        public DataTableControl()
        {
            InitializeComponent();
        }


        [Serializable, ComVisible(false)]
        public delegate void ThreadDoneDelegate();
        public event ThreadDoneDelegate threadDoneEvent;

        private delegate void AddTimeStampDelegate(DateTime timeStamp);
        /// <summary>
        /// Appends one row plus its timestamp; off the UI thread it re-enters itself through
        /// Invoke, so the list and timeStamps are only changed on the UI thread.
        /// </summary>
        private void AddRow(DateTime timeStamp)
        {
            // InvokeRequired required compares the thread ID of the
            // calling thread to the thread ID of the creating thread.
            // If these threads are different, it returns true.
            if (this.IsDisposed)
                return;
            if (this.InvokeRequired)
            {
                AddTimeStampDelegate d = new AddTimeStampDelegate(AddRow);
                this.Invoke(d, new object[] { timeStamp });
                // The invoked call has already appended to timeStamps, so returning here stops a
                // second append.
                return;
            }
            else
            {
                this.Items.Add(timeStamp.ToString());
            }
            timeStamps.Add(timeStamp);
        }

        private delegate void InsertRowDelegate(int index, DateTime timeStamp);
        /// <summary>
        /// Inserts a row and its timestamp at the same index so the list and timeStamps stay
        /// aligned; marshals to the UI thread the same way as AddRow.
        /// </summary>
        private void InsertRow(int index, DateTime timeStamp)
        {
            // InvokeRequired required compares the thread ID of the
            // calling thread to the thread ID of the creating thread.
            // If these threads are different, it returns true.
            if (this.IsDisposed)
                return;
            if (this.InvokeRequired)
            {
                InsertRowDelegate d = new InsertRowDelegate(InsertRow);
                this.Invoke(d, new object[] { index, timeStamp });
                return;
            }
            else
            {
                this.Items.Insert(index, timeStamp.ToString());
            }
            timeStamps.Insert(index, timeStamp);
        }

        private delegate void RefreshItemsDelegate();
        /// <summary>
        /// Appends one new row for every entry in timeStamps without clearing first, so it suits a
        /// list that is empty; it runs on the UI thread through Invoke.
        /// </summary>
        private void AddRows()
        {
            // InvokeRequired required compares the thread ID of the
            // calling thread to the thread ID of the creating thread.
            // If these threads are different, it returns true.
            if (this.IsDisposed)
                return;
            if (this.InvokeRequired)
            {
                RefreshItemsDelegate d = new RefreshItemsDelegate(AddRows);
                this.Invoke(d);
            }
            else
            {
                ListViewItem[] newItems = new ListViewItem[timeStamps.Count];
                for (int i = 0; i < timeStamps.Count; i++)
                    newItems[i] = new ListViewItem(timeStamps[i].ToString());
                this.Items.AddRange(newItems);
            }
        }

        internal delegate void ClearItemsDelegate();
        /// <summary>
        /// Empties both the rows and timeStamps on the UI thread; the worker calls it at the start
        /// of each pass.
        /// </summary>
        internal void ClearItems()
        {
            // InvokeRequired required compares the thread ID of the
            // calling thread to the thread ID of the creating thread.
            // If these threads are different, it returns true.
            if (this.IsDisposed)
                return;
            if (this.InvokeRequired)
            {
                ClearItemsDelegate d = new ClearItemsDelegate(ClearItems);
                this.Invoke(d);
                return;
            }
            else
            {
                this.Items.Clear();
            }
            // Reached only on the UI thread, because the Invoke branch returns before this line.
            timeStamps.Clear();
        }

        /// <summary>
        /// Resets the grid for a new parameter set: it clears rows, timestamps, columns and the
        /// column map, then adds the timestamp column followed by one column per Normal parameter,
        /// in list order.
        /// </summary>
        internal void BuildColumns(LinkedList<LogData> logParams)
        {
            Items.Clear();
            timeStamps.Clear();
            Columns.Clear();

            viewColumnsDictionary.Clear();
            // Column 0 is the timestamp column, which is why parameter columns are numbered from
            // 1.
            Columns.Add(StringLookup.dgf(127503));

            LinkedListNode<LogData> paramNode = logParams.First;
            int viewColumnsIndex = 1;
            while (paramNode != null)
            {
                if (paramNode.Value.paramType == SqlCeWrapper.ParamType.Normal)
                {
                    Columns.Add(paramNode.Value.param);
                    // Dictionary.Add throws if the same ParamID appears twice among the Normal
                    // parameters.
                    viewColumnsDictionary.Add(paramNode.Value.ParamID, viewColumnsIndex);
                    viewColumnsIndex++;
                }
                paramNode = paramNode.Next;
            }
        }

        /// <summary>
        /// Starts a background load unless one is already running; in that case it only flags a
        /// reload, and the running thread repeats its loop.
        /// </summary>
        public void ReadFromDatabase()
        {
            // Run retrieval loop until done
            if (!isLoading)
            {
                isLoading = true;
                dataReady = true;
            }
            else
            {
                reloadPending = true;
                return;
            }
            // The thread runs RetrieveDataThread, which clears isLoading and raises
            // threadDoneEvent when it finishes.
            new Thread(RetrieveDataThread) { Name = StringLookup.dgf(127505) }.Start();
        }

        /// <summary>
        /// Worker body. It loads older data for each column, then in a loop gets the row timestamps
        /// and builds a ListViewItem for each, fills each parameter column from the database, and
        /// repeats while a reload is pending. Finally it adds the rows to the list and raises
        /// threadDoneEvent.
        /// </summary>
        private void RetrieveDataThread()
        {
            SqlCeResultSet resultSet = null;
            SqlCeResultSet resultSet2 = null;
            List<SqlCeParameter> sqlParams = new List<SqlCeParameter>();
			// lastValidGridRow is the last row written for the current column, or -1 if none;
			// validGridRow is the row of the current reading.
			int lastValidGridRow = -1;
			int validGridRow = -1;
            int viewColumn = -1;
            string columnText = "";
            string previousColumnText = "";
            Color itemColor;
            Color subItemColor;

            ListViewItem[] newItems = null;

            // Incremented here and decremented at the very end, so this counter is raised for the
            // whole time the worker runs.
            baseGuiForm.dataLogger.pausePurge++;

            // Offline, older data runs up to lastDataTime; otherwise it stops at the earlier of
            // lastDataTime and the logger's logStartTime.
            DateTime eLogEndTime;
            if (baseGuiForm.dataLogger.connectionMode == DataLogger.ConnectionModes.Offline)
                eLogEndTime = baseGuiForm.lastDataTime;
            else if (baseGuiForm.lastDataTime > baseGuiForm.dataLogger.logStartTime)
                eLogEndTime = baseGuiForm.dataLogger.logStartTime;
            else
                eLogEndTime = baseGuiForm.lastDataTime;

            // Asks the logger to fetch older data for every displayed parameter over viewDataFrom
            // to eLogEndTime before the grid queries run.
            foreach (int paramID in viewColumnsDictionary.Keys)
                baseGuiForm.dataLogger.GetOldData(baseGuiForm.dataLogger.sqlCe.GetParam(paramID), viewDataFrom, eLogEndTime);

            // Colours are fixed once per run: subItemColor is used for real readings and itemColor
            // for copied-down values.
            if (fillDown)
            {
                if (useColor)
                    subItemColor = Color.Blue;
                else
                    subItemColor = Color.Black;
                itemColor = Color.Black;
            }
            else
            {
                subItemColor = Color.Black;
                itemColor = Color.Black;
            }

            do
            {
                // Cleared at the start of each pass, so only a request made during this pass
                // causes another one.
                reloadPending = false;
                ClearItems();

                // get systemID and timestamps for the product of interest
                List<int> dummyarray = new List<int>();
                foreach (int i in viewColumnsDictionary.Keys)
                    dummyarray.Add(i);
                Products prod = baseGuiForm.dataLogger.sqlCe.GetProductID(systemID);
                // timeStamps is replaced by a new list here, after ClearItems has emptied the old
                // one.
                if (viewNewData)
                    timeStamps = baseGuiForm.dataLogger.sqlCe.GetTimeStamps(ref dataReady, systemID, prod, viewDataFrom, DateTime.Now, period, out _, out _, dummyarray, false, false);
                else
                    timeStamps = baseGuiForm.dataLogger.sqlCe.GetTimeStamps(ref dataReady, systemID, prod, viewDataFrom, viewDataTo, period, out  _, out  _, dummyarray, false, false);
                dummyarray.Clear();

				// have to do local time for display
				if (!baseGuiForm.alwaysOnTopPreference)
				{
					// Converted in place so that the same conversion on each reading below still
					// finds an exact match with IndexOf.
					for (int i = 0; i < timeStamps.Count; i++)
						timeStamps[i] = timeStamps[i].ToLocalTime();
				}

                // Prebuild lvi table columns for all rows
                newItems = new ListViewItem[timeStamps.Count];
                // Rows are built off-screen with only the timestamp text; parameter cells are
                // added as subitems and the whole array is handed to the list once at the end.
                for (int i = 0; i < timeStamps.Count; i++)
                    newItems[i] = new ListViewItem(timeStamps[i].ToString());

                // capture the logged data

                foreach (int paramID in viewColumnsDictionary.Keys)
                {
                    // Each column is skipped once logging stops, dataReady goes false or a reload
                    // is requested, so an interrupted pass leaves the remaining columns empty.
                    if (baseGuiForm.dataLogger.runLogThread && dataReady && !reloadPending)
                    {
                        sqlParams.Clear();
                        sqlParams.Add(new SqlCeParameter(StringLookup.dgf(127592), viewDataFrom));
                        // The new-data query takes only the start parameter; the fixed-range query
                        // also binds viewDataTo.
                        if (viewNewData)
                            resultSet = baseGuiForm.dataLogger.sqlCe.ReadData(systemID, paramID, StringLookup.dgf(127615), sqlParams);
                        else
                        {
                            sqlParams.Add(new SqlCeParameter(StringLookup.dgf(127905), viewDataTo));
                            resultSet = baseGuiForm.dataLogger.sqlCe.ReadData(systemID, paramID, StringLookup.dgf(127926), sqlParams);
                        }
                        // Resets the per-column state so that filling down never carries a value
                        // from one parameter into the next.
                        viewColumn = viewColumnsDictionary[paramID];
                        lastValidGridRow = -1;
                        previousColumnText = "";

                        if (resultSet != null)
                        {
                            // add data points
                            while (resultSet.Read() && baseGuiForm.dataLogger.runLogThread && dataReady && !reloadPending)
                            {
                                // check if result is within the timestamps. This should always be the case, but problems are experienced on some DB's
                                DateTime currentTime = resultSet.GetDateTime(0);

								// have to do local time for display
								if (!baseGuiForm.alwaysOnTopPreference)
									currentTime = currentTime.ToLocalTime();

                                // Rows are matched by exact time with a linear search; a reading
                                // with no equal timestamp is skipped and does not move
                                // lastValidGridRow.
                                validGridRow = timeStamps.IndexOf(currentTime);
                                // Field 1 holds a numeric value and field 2 a string reference;
                                // the branches below turn whichever is present into cell text.
                                if (validGridRow != -1)
                                {
                                    // get data point      
                                    if (!resultSet.IsDBNull(1) && !resultSet.IsDBNull(2) && resultSet.GetInt32(2) != -1)
                                        columnText = baseGuiForm.dataLogger.sqlCe.GetString(resultSet.GetInt32(2)) + StringLookup.dgf(127977) + baseGuiForm.dataLogger.sqlCe.GetString((int)resultSet.GetFloat(1));
                                    else if (!resultSet.IsDBNull(1))
                                    {
                                        // Formats the number with a looked-up format and cuts the
                                        // last five characters when the text ends with either of
                                        // two looked-up suffixes.
                                        columnText = resultSet.GetFloat(1).ToString(StringLookup.dgf(127988));
                                        if (columnText.EndsWith(StringLookup.dgf(127991)) || columnText.EndsWith(StringLookup.dgf(127997)))
                                            columnText = columnText.Substring(0, columnText.Length - 5);
                                    }
                                    else if (!resultSet.IsDBNull(2))
                                    {
                                        // Text values are flattened to one line by turning
                                        // carriage returns, line feeds and tabs into spaces, and
                                        // one looked-up value is swapped for another.
                                        columnText = baseGuiForm.dataLogger.sqlCe.GetString(resultSet.GetInt32(2));
                                        columnText = columnText.Replace('\r', ' ');
                                        columnText = columnText.Replace('\n', ' ');
                                        columnText = columnText.Replace('\t', ' ');
                                        if (columnText == StringLookup.dgf(127995))
                                            columnText = StringLookup.dgf(127957);
                                    }
                                    else
                                        columnText = previousColumnText;
                                    // add data point text
                                    AddSubItem(newItems, validGridRow, viewColumn, columnText, subItemColor);

                                    // when starting with a data point gap, get the last value to fillDown to the first point
                                    if (lastValidGridRow == -1 && validGridRow > 0)
                                    {
                                        // The reading's own text is kept aside while columnText holds the value before the view.
                                        string readingText = columnText;
										// add first row point
										sqlParams.Clear();
										// Runs when a column's first matched reading is below row
										// 0. This second query, using the same start parameter,
										// supplies the value for row 0 so the gap above the first
										// reading can be filled.
										sqlParams.Add(new SqlCeParameter(StringLookup.dgf(127592), viewDataFrom));
										resultSet2 = baseGuiForm.dataLogger.sqlCe.ReadData(systemID, paramID, StringLookup.dgf(127959), sqlParams);
										// If this query returns nothing, lastValidGridRow stays -1
										// and previousColumnText stays empty, so filling down
										// writes empty text into rows 0 to validGridRow-1.
										if (resultSet2.Read())
										{
											// The value before the view comes from resultSet2,
											// in every branch.
											if (!resultSet2.IsDBNull(1) && !resultSet2.IsDBNull(2))
												columnText = baseGuiForm.dataLogger.sqlCe.GetString(resultSet2.GetInt32(2)) + StringLookup.dgf(127977) + baseGuiForm.dataLogger.sqlCe.GetString((int)resultSet2.GetFloat(1));
											else if (!resultSet2.IsDBNull(1))
											{
												columnText = resultSet2.GetFloat(1).ToString(StringLookup.dgf(127988));
												if (columnText.EndsWith(StringLookup.dgf(127991)) || columnText.EndsWith(StringLookup.dgf(127997)))
													columnText = columnText.Substring(0, columnText.Length - 5);
											}
											else if (!resultSet2.IsDBNull(2))
												columnText = baseGuiForm.dataLogger.sqlCe.GetString(resultSet2.GetInt32(2));
											// Example: the first reading lands at row 3, so this
											// value goes in row 0 and the fill below copies it
											// into rows 1 and 2.
											AddSubItem(newItems, 0, viewColumn, columnText, subItemColor);
											lastValidGridRow = 0;
											previousColumnText = columnText;
										}
										resultSet2.Close();
										resultSet2.Dispose();
										// Puts back the current reading's text, so it becomes
										// previousColumnText for the rows that follow.
										columnText = readingText;
                                    }

                                    // fill down to last retrieved row point
                                    if (fillDown && (Columns[viewColumn].Text != StringLookup.dgf(127802)))
                                        while (validGridRow > lastValidGridRow + 1)
                                        {
                                            // Fills every skipped row between the last written row
                                            // and this one with the previous value; columns whose
                                            // header equals one looked-up name are never filled.
                                            lastValidGridRow++;
                                            AddSubItem(newItems, lastValidGridRow, viewColumn, previousColumnText, itemColor);
                                        }

                                    // retain last valid values
                                    previousColumnText = columnText;
                                    // Remembered so that the next reading's fill-down starts right
                                    // after this row.
                                    lastValidGridRow = validGridRow;
                                } // end of valid row points
                            }

                            // done loading to next point, clean up
                            resultSet.Close();
                            // The result set is closed and disposed after each column, including
                            // when the loop above ends early.
                            resultSet.Dispose();
                        }// end of resultSet != null
                    }

                    // add last saved point
                    if ((lastValidGridRow == -1) && baseGuiForm.dataLogger.runLogThread && dataReady && !reloadPending && (timeStamps.Count != 0))
                    {
                        // add first row point
                        sqlParams.Clear();
                        // Runs when no reading matched any row for this column: the value for row
                        // 0 comes from the same query used for the leading gap.
                        sqlParams.Add(new SqlCeParameter(StringLookup.dgf(127592), viewDataFrom));
                        resultSet = baseGuiForm.dataLogger.sqlCe.ReadData(systemID, paramID, StringLookup.dgf(127959), sqlParams);
                        if (resultSet.Read())
                        {
                            // Unlike the earlier branches, a non-null numeric value wins here and
                            // is not combined with the string reference.
                            if (!resultSet.IsDBNull(1))
                            {
                                columnText = resultSet.GetFloat(1).ToString(StringLookup.dgf(127988));
                                if (columnText.EndsWith(StringLookup.dgf(127991)) || columnText.EndsWith(StringLookup.dgf(127997)))
                                    columnText = columnText.Substring(0, columnText.Length - 5);
                            }
                            else if (!resultSet.IsDBNull(2))
                                columnText = baseGuiForm.dataLogger.sqlCe.GetString(resultSet.GetInt32(2));
                            // Row 0 becomes the anchor, so the fill-down that follows repeats this
                            // value through the whole column.
                            validGridRow = 0;
                            AddSubItem(newItems, validGridRow, viewColumn, columnText, subItemColor);
                            lastValidGridRow = 0;
                            previousColumnText = columnText;
                        }
                        // Closed whether or not a row was read.
                        resultSet.Close();
                        resultSet.Dispose();
                    }

                    // fill down to last retrieved row point
                    if (fillDown && (lastValidGridRow < timeStamps.Count - 1) && (Columns[viewColumn].Text != StringLookup.dgf(127802)) && baseGuiForm.dataLogger.runLogThread && dataReady && !reloadPending)
                        while (lastValidGridRow < timeStamps.Count - 1)
                        {
                            // Copies the last value to the bottom of the grid; with 10 timestamps
                            // and the last reading at row 6, rows 7, 8 and 9 get that value in
                            // itemColor.
                            lastValidGridRow++;
                            AddSubItem(newItems, lastValidGridRow, viewColumn, previousColumnText, itemColor);
                        }
                } // end of paramID
            } while (baseGuiForm.dataLogger.runLogThread && (dataReady && reloadPending));

            // Cleared before the rows are shown, so a ReadFromDatabase call from threadDoneEvent
            // handlers starts a new thread instead of only setting reloadPending.
            isLoading = false;

            // Only the rows built in the final pass are added; the list was cleared at the start
            // of that pass.
            if (newItems != null)
                // Prebuild lvi table columns for all rows
                AddItems(newItems);

            // done
            if (threadDoneEvent != null)
                threadDoneEvent();

            // Balances the increment at the start of the thread.
            baseGuiForm.dataLogger.pausePurge--;
        }


        /// <summary>
        /// Writes text into one cell of a prebuilt row. It first removes two characters at each
        /// place a looked-up token occurs, then pads with empty subitems up to the column, then
        /// adds or overwrites the cell. Example: a row with only its timestamp subitem and column 3
        /// gets empty cells 1 and 2, then the text at 3.
        /// </summary>
        public void AddSubItem(ListViewItem[] listViewItems, int row, int column, string text, Color foreColor)
        {
            while (text.Contains(StringLookup.dgf(127751)))
            {
                text = text.Remove(text.IndexOf(StringLookup.dgf(127751)), 2);
            }
            // Ensure that the subitem exists.
            for (int i = listViewItems[row].SubItems.Count; i < column; i++)
                listViewItems[row].SubItems.Add("");

            // Modify or add.
            if (listViewItems[row].SubItems.Count == column)
                listViewItems[row].SubItems.Add(text);
            else
                listViewItems[row].SubItems[column].Text = text;

            // Set the text color.
            if (foreColor != Color.Black)
            {
                // Per-subitem colours only take effect when the item style is switched off, so
                // this is done only for non-black text.
                listViewItems[row].UseItemStyleForSubItems = false;
                listViewItems[row].SubItems[column].ForeColor = foreColor;
            }
        }

        /// <summary>
        /// Returns the index of the timestamp nearest to the one given. Anything at or before the
        /// first entry gives 0 and anything at or after the last gives the last index. With fewer
        /// than two timestamps the loop does not run and -1 is returned.
        /// </summary>
        internal int FindNearestIndex(DateTime timestamp)
        {
            int match = -1;
            int lo = 0;
            int hi = timeStamps.Count - 1;
            // Every path through the body ends in break, so this acts as a single guarded pass
            // rather than a real loop.
            while (lo < hi)
            {
                if (timestamp <= timeStamps[0])
                {
                    match = 0;
                    break;
                }
                if (timestamp >= timeStamps[hi])
                {
                    match = hi;
                    break;
                }

                // find first match of timestamp
                for (match = 0; match <= hi; match++)
                    if (timeStamps[match] >= timestamp)
                        break;
                // A first match of 0 means no earlier neighbour to compare against.
                if (match == 0)
                    break;
                // round to closetst timestamp
                if (timestamp - timeStamps[match - 1] < timeStamps[match] - timestamp)
                    match--;
                // Picks the earlier neighbour only if it is strictly closer. For 10:00, 10:10 and
                // 10:20, a query of 10:04 gives index 0, and 10:05 is a tie that stays at index 1.
                break;
            }
            return match;
        }

        /// <summary>
        /// Copies the text built by ToString, with dates and times in the given format, to the
        /// clipboard.
        /// </summary>
        internal void CopyAsText(DateTimeFormatInfo dateTimeFormatInfo)
        {
            CopyToClipboard(ToString(dateTimeFormatInfo));
        }
        /// <summary>
        /// Writes the grid to a user-chosen file as tab-separated text: product and serial header,
        /// column titles, then one line per row.
        /// </summary>
        internal void ExportToFile()
        {
            StringBuilder line = new StringBuilder();
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Filter = StringLookup.dgf(127746);
            saveFileDialog1.FilterIndex = 1;
            saveFileDialog1.RestoreDirectory = true;
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                StreamWriter myStream = null;
                try
                {
                    // If the file cannot be opened, a message box is shown and nothing is written.
                    myStream = new StreamWriter(saveFileDialog1.FileName);
                }
                catch (IOException ex)
                {
                    MessageBox.Show(this, StringLookup.dgf(127771) + ex.Message, StringLookup.dgf(130212), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                string productDescription;
                string serialNumber;
                // The live logger's product details are used when the grid shows its system;
                // otherwise they are looked up in the database by systemID.
                if (systemID == baseGuiForm.dataLogger.systemID)
                {
                    productDescription = baseGuiForm.dataLogger.productDescription;
                    serialNumber = baseGuiForm.dataLogger.serialNumber;
                }
                else
                {
                    baseGuiForm.dataLogger.sqlCe.GetProductAndSerial(systemID, out Products pdDBkey, out serialNumber);
                    productDescription = baseGuiForm.dataLogger.sqlCe.GetProductDescription(pdDBkey);
                }

                line.Append(StringLookup.dgf(130230) + productDescription + StringLookup.dgf(130239));
                line.Append(StringLookup.dgf(130234) + serialNumber + StringLookup.dgf(130178));
                
                foreach (ColumnHeader ch in Columns)
                {
                    line.Append(ch.Text);
                    line.Append('\t');
                }
                line.Append(StringLookup.dgf(130239));
                try
                {
                    // A failed write shows a message box, and the export still goes on to the next
                    // line.
                    myStream.Write(line);
                }
                catch (IOException ex)
                {
                    MessageBox.Show(this, StringLookup.dgf(127771) + ex.Message, StringLookup.dgf(130212), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                line.Remove(0, line.Length);

                // Rows use the item text, which is the timestamp's default ToString, not the date
                // and time patterns that ToString applies.
                int rowCount = Items.Count;
                for (int row = 0; row < rowCount; row++)
                {
                    line.Append(Items[row].Text);
                    line.Append('\t');
                    int columnCount = Items[row].SubItems.Count;
                    for (int column = 1; column < columnCount; column++)
                    {
                        line.Append(Items[row].SubItems[column].Text);
                        line.Append('\t');
                    }
                    line.Append(StringLookup.dgf(130239));
                    try
                    {
                        myStream.Write(line);
                    }
                    catch (IOException ex)
                    {
                        MessageBox.Show(this, StringLookup.dgf(127771) + ex.Message, StringLookup.dgf(130212), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    line.Remove(0, line.Length);
                }

                // Closing flushes the writer, so a write error may only show up here, under its
                // own message.
                try
                {
                    myStream.Close();
                    myStream.Dispose();
                }
                catch (IOException ex)
                {
                    MessageBox.Show(this, StringLookup.dgf(130191) + ex.Message, StringLookup.dgf(130212), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
        /// <summary>
        /// Builds an Excel workbook from the grid by pasting the clipboard text of ToString into a
        /// sheet. It copies non-black cell colours across and, when the flag is set, adds one
        /// scatter chart per numeric column on a second sheet.
        /// </summary>
        internal void ExportToExcel(bool sortByChemicalTime)
        {
            CultureInfo ci = null;

            // The thread culture is switched to a looked-up culture while Excel is driven and put
            // back at the end if it was changed.
            if (Thread.CurrentThread.CurrentCulture.Name != StringLookup.dgf(130253))
            {
                ci = Thread.CurrentThread.CurrentCulture;
                Thread.CurrentThread.CurrentCulture = new CultureInfo(StringLookup.dgf(130253));
            }

            // attempt to instantiate Excel
            Microsoft.Office.Interop.Excel.Application excel = null;
            try
            {
                excel = new Microsoft.Office.Interop.Excel.Application();
            }
            catch (Exception)
            {
                MessageBox.Show(this, StringLookup.dgf(130251), StringLookup.dgf(130070), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            if (excel != null)
            {
                // Kept hidden while the workbook is built and only shown once it is complete.
                excel.Visible = false;

                // iterate over the copied columns from the ListView
                try
                {
                    Microsoft.Office.Interop.Excel.Workbook workbook = excel.Workbooks.Add(Microsoft.Office.Interop.Excel.XlWBATemplate.xlWBATWorksheet);
                    Microsoft.Office.Interop.Excel.Worksheet worksheet1 = (Microsoft.Office.Interop.Excel.Worksheet)workbook.Worksheets[1];
                    worksheet1.Name = StringLookup.dgf(130075);

                    // Excel does not allow the thread to be in the InvariantCulture
                    CopyAsText(Thread.CurrentThread.CurrentCulture.DateTimeFormat);
                    // Pastes the text from CopyAsText at cell A1, then clears the clipboard.
                    worksheet1.Paste(worksheet1.Cells[1, 1], false);
                    Clipboard.Clear();

                    // colour code the sample points

                    int rowCount = Items.Count;
                    // Grid row r maps to sheet row r + 5 and subitem column c to sheet column c +
                    // 1; only cells whose colour is not opaque black are recoloured.
                    for (int row = 0; row < rowCount; row++)
                    {
                        int columnCount = Items[row].SubItems.Count;
                        for (int column = 1; column < columnCount; column++)
                        {
                            if (!((Items[row].SubItems[column].ForeColor.A == 255) && (Items[row].SubItems[column].ForeColor.R == Color.Black.R) && (Items[row].SubItems[column].ForeColor.G == Color.Black.G) && (Items[row].SubItems[column].ForeColor.B == Color.Black.B)))
                                ((Microsoft.Office.Interop.Excel.Range)worksheet1.Cells[row + 5, column + 1]).Font.Color = System.Drawing.ColorTranslator.ToOle(Items[row].SubItems[column].ForeColor);
                        }
                    }

                    // Runs after the colours are set, on every column of the pasted sheet.
                    worksheet1.Columns.AutoFit();

                    // and add some charts
                    if (sortByChemicalTime)
                    {
                        // add worksheet for the charts
                        Microsoft.Office.Interop.Excel.Worksheet worksheet2 = (Microsoft.Office.Interop.Excel.Worksheet)workbook.Worksheets.Add(System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
                        worksheet2.Name = StringLookup.dgf(130144);
                        worksheet2.Cells[1, 1].Value2 = StringLookup.dgf(130159);
                        // Copies the two values in column B of the first two sheet rows into the
                        // chart sheet's header cells.
                        worksheet2.Cells[1, 2].Value2 = worksheet1.Cells[1, 2].Value2;
                        worksheet2.Cells[2, 1].Value2 = StringLookup.dgf(130167);
                        worksheet2.Cells[2, 2].Value2 = worksheet1.Cells[2, 2].Value2;
                        // Charts are placed below the header, starting at the top of sheet row 4.
                        double chartTop = (double)worksheet2.Cells[4, 1].Top;

                        for (int column = 1; column < Columns.Count; column++)
                        {
                            // A column is charted only if at least one cell parses as a double in
                            // the current culture.
                            bool hasDouble = false;
                            foreach (ListViewItem i in Items)
                            {
                                if ((i.SubItems.Count > column) && double.TryParse(i.SubItems[column].Text, out double d))
                                {
                                    hasDouble = true;
                                    break;
                                }
                            }

                            if (hasDouble)
                            {
                                Microsoft.Office.Interop.Excel.Chart chart = (Microsoft.Office.Interop.Excel.Chart)workbook.Charts.Add(System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
                                Microsoft.Office.Interop.Excel.Chart tempChart;
                                tempChart = (Microsoft.Office.Interop.Excel.Chart)workbook.Charts[workbook.Charts.Count];
                                // Each chart is a scatter with lines and no markers: x comes from
                                // sheet column 1 and y from this parameter's column, both from row
                                // 5 down.
                                chart.ChartType = Microsoft.Office.Interop.Excel.XlChartType.xlXYScatterLines;
                                chart.HasLegend = false;
                                Microsoft.Office.Interop.Excel.SeriesCollection seriesCollection = chart.SeriesCollection(System.Reflection.Missing.Value);
                                // A new chart may have no series yet, so one is added before
                                // series 1 is read.
                                if (seriesCollection.Count == 0)
                                    seriesCollection.NewSeries();
                                Microsoft.Office.Interop.Excel.Series series = (Microsoft.Office.Interop.Excel.Series)chart.SeriesCollection(1);
                                series.XValues = worksheet1.get_Range(worksheet1.Cells[5, 1], worksheet1.Cells[timeStamps.Count + 5, 1]);
                                series.Values = worksheet1.get_Range(worksheet1.Cells[5, column + 1], worksheet1.Cells[timeStamps.Count + 5, column + 1]);
                                series.Name = Columns[column].Text;
                                series.MarkerStyle = Microsoft.Office.Interop.Excel.XlMarkerStyle.xlMarkerStyleNone;
                                Microsoft.Office.Interop.Excel.Axis axis;
                                axis = chart.Axes(Microsoft.Office.Interop.Excel.XlAxisType.xlValue, Microsoft.Office.Interop.Excel.XlAxisGroup.xlPrimary);
                                axis.HasTitle = true;
                                axis.AxisTitle.Text = Columns[column].Text;
                                axis = chart.Axes(Microsoft.Office.Interop.Excel.XlAxisType.xlCategory, Microsoft.Office.Interop.Excel.XlAxisGroup.xlPrimary);
                                axis.HasTitle = false;
                                axis.HasMajorGridlines = true;
                                if (timeStamps.Count > 0)
                                {
                                    // If the first and last timestamps share a date one looked-up
                                    // tick format is used, otherwise the other.
                                    if (timeStamps[0].Date == timeStamps[timeStamps.Count - 1].Date)
                                        axis.TickLabels.NumberFormat = StringLookup.dgf(130174);
                                    else
                                        axis.TickLabels.NumberFormat = StringLookup.dgf(130116);
                                }
                                chart.HasTitle = false;
                            }
                        }

                        // Now place the charts on the sheet, four per row
                        int chartIndex = 0;
                        // Each Location call moves the last chart sheet onto worksheet2 as an
                        // embedded object and takes it out of workbook.Charts, so the loop ends
                        // once all have moved; charts are placed in reverse order of creation.
                        while (workbook.Charts.Count > 0)
                        {
                            // Four charts per row: chartIndex 5 gives column 1 and row 1, so it
                            // sits one chart width from the left and one chart height below
                            // chartTop.
                            int chartHrel = chartIndex % 4;
                            int chartVrel = chartIndex / 4;
                            Microsoft.Office.Interop.Excel._Chart chart = workbook.Charts[workbook.Charts.Count];
                            chart.Location(Microsoft.Office.Interop.Excel.XlChartLocation.xlLocationAsObject, worksheet2.Name);
                            // The shape just added is the last one on worksheet2, and its own size
                            // sets the grid step.
                            worksheet2.Shapes.Item(worksheet2.Shapes.Count).Top = (float)(chartTop + chartVrel * worksheet2.Shapes.Item(worksheet2.Shapes.Count).Height);
                            worksheet2.Shapes.Item(worksheet2.Shapes.Count).Left = (float)(chartHrel * worksheet2.Shapes.Item(worksheet2.Shapes.Count).Width);
                            chartIndex++;
                        }
                    }

                    // show the data to the user
                    excel.Visible = true;
                }
                catch (System.Runtime.InteropServices.COMException ex)
                {
                    // COM errors whose message contains one looked-up text get a dedicated
                    // message; others show the exception text.
                    if (ex.Message.Contains(StringLookup.dgf(130115)))
                        MessageBox.Show(this, StringLookup.dgf(130134), StringLookup.dgf(130352), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    else
                        MessageBox.Show(this, StringLookup.dgf(130304) + ex.Message, StringLookup.dgf(130352), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            // Puts back the culture saved at the start, if it was changed.
            if (ci != null)
                Thread.CurrentThread.CurrentCulture = ci;
        }

        /// <summary>
        /// Builds the tab-separated text used by the clipboard copy and Excel export: product and
        /// serial lines, column titles, then one line per row. Each row starts with its date and
        /// time in the given format. timeStamps must have at least as many entries as Items.
        /// </summary>
        public string ToString(DateTimeFormatInfo dateTimeFormatInfo)
        {
            StringBuilder line = new StringBuilder();
            // Same choice of product source as in ExportToFile, but with a different set of
            // looked-up labels.
            if (systemID == baseGuiForm.dataLogger.systemID)
            {
                string pDesc = baseGuiForm.dataLogger.productDescription;
                string sNumber = baseGuiForm.dataLogger.serialNumber;
                line.Append(StringLookup.dgf(130426) + pDesc + StringLookup.dgf(130371));
                line.Append(StringLookup.dgf(130382) + sNumber + StringLookup.dgf(130390));
            }
            else
            {
                baseGuiForm.dataLogger.sqlCe.GetProductAndSerial(systemID, out Products pdDBkey, out string serialNumber);
                string productDescription = baseGuiForm.dataLogger.sqlCe.GetProductDescription(pdDBkey);
                line.Append(StringLookup.dgf(130426) + productDescription + StringLookup.dgf(130371));
                line.Append(StringLookup.dgf(130382) + serialNumber + StringLookup.dgf(130390));
            }
            foreach (ColumnHeader ch in Columns)
            {
                line.Append(ch.Text);
                line.Append('\t');
            }
            line.Append(StringLookup.dgf(130371));

            int linecount = Items.Count;
            for (int line_idx = 0; line_idx < linecount; line_idx++)
            {
                // The date and time come from timeStamps[line_idx], not from the item text, so
                // they follow the patterns of the given format info.
                string qdate = Convert.ToDateTime(timeStamps[line_idx], dateTimeFormatInfo).ToString(dateTimeFormatInfo.ShortDatePattern);
                string qtime = Convert.ToDateTime(timeStamps[line_idx], dateTimeFormatInfo).ToString(dateTimeFormatInfo.LongTimePattern);
                line.Append(qdate + StringLookup.dgf(130387) + qtime + StringLookup.dgf(130397));
                int rlsubitems = Items[line_idx].SubItems.Count;
                for (int i = 1; i < rlsubitems; i++)
                {
                    // Commas in cell text become periods.
                    line.Append(Items[line_idx].SubItems[i].Text.Replace(',', '.'));
                    line.Append('\t');
                }
                line.Append(StringLookup.dgf(130371));
            }
            return line.ToString();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit Dispose, not during
            // finalization.
            if (disposing)
                if (components != null) components.Dispose();
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
