/*
 * Shows one list row per system in the Systems table of the data logger's SQL CE database, then
 * counts each system's logged data on a background thread. Update fills the system ID, name, log
 * file and both sync times at once, puts "---" in the count and date columns, and starts
 * UpdatePurgeData to fill those in. The two share mUpdatePurgeData, threadRunning and
 * dataLogger.pausePurge. Stop clears mUpdatePurgeData, which ends both read loops and the row
 * count in progress. When the thread ends, it clears threadRunning and raises threadFinishedEvent.
 */
using System.Data.SqlServerCe;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using DraveLia;
using System;

namespace BaseGui
{
    [ComVisible(false)]
    public class LogFileListView : MyListView
    {
        [ComVisible(false)]
        public delegate void ThreadFinishedDelegate();

        /// <summary>
        /// Handlers of threadFinishedEvent, called by UpdatePurgeData when counting ends, whether
        /// it finished or was stopped.
        /// </summary>
        private ThreadFinishedDelegate mThreadFinishedEvent;
        /// <summary>
        /// Stop clears this flag and Update sets it back; it is passed by ref to CountDataRows, so
        /// a stop can also interrupt a count already running.
        /// </summary>
        private bool mUpdatePurgeData = true;

        public DataLogger dataLogger;
        public SqlCeWrapper sqlCe;
        /// <summary>
        /// Set by Update just before it starts the counting thread and cleared by that thread when
        /// it ends; while it is true, Update does nothing.
        /// </summary>
        public bool threadRunning;

        public event ThreadFinishedDelegate threadFinishedEvent
        {
            // Adds the handler without a lock: it combines the handler with a snapshot of the list
            // and stores the result only if the field still holds that snapshot; if another thread
            // changed it first, CompareExchange returns the newer list and the loop retries with
            // it.
            add
            {
                ThreadFinishedDelegate beforeDel;
                ThreadFinishedDelegate currentDel = mThreadFinishedEvent;
                do
                {
                    beforeDel = currentDel;
                    ThreadFinishedDelegate afterDel = (ThreadFinishedDelegate)Delegate.Combine(beforeDel, value);
                    currentDel = Interlocked.CompareExchange(ref mThreadFinishedEvent, afterDel, beforeDel);
                } while (currentDel != beforeDel);
            }
            // The same retry loop as add, using Delegate.Remove; removing a handler that is not in
            // the list leaves the field unchanged.
            remove
            {
                ThreadFinishedDelegate beforeDel;
                ThreadFinishedDelegate currentDel = mThreadFinishedEvent;
                do
                {
                    beforeDel = currentDel;
                    ThreadFinishedDelegate afterDel = (ThreadFinishedDelegate)Delegate.Remove(beforeDel, value);
                    currentDel = Interlocked.CompareExchange(ref mThreadFinishedEvent, afterDel, beforeDel);
                } while (currentDel != beforeDel);
            }
        }

        /// <summary>
        /// The column indexes used by AddSubItem follow this order: 0 to 2 and 6 to 7 are filled in
        /// Update, and 3 to 5 are filled by UpdatePurgeData.
        /// </summary>
        public LogFileListView()
        {
            Columns.Add("System ID");
            Columns.Add("Product");
            Columns.Add("Log File");
            Columns.Add("# Events");
            Columns.Add("First Date");
            Columns.Add("Last Date");
            Columns.Add("Local Time of Last Sync");
            Columns.Add("Azure Time of Last Sync");
        }

        public void Update()
        {
            // nothing to do while the background thread is still running or without a dataLogger
            if (threadRunning)
                return;
            if (dataLogger == null)
                return;
            // take the SQL CE instance from the dataLogger if none has been set
            if (sqlCe == null)
                sqlCe = dataLogger.sqlCe;
            // A previous Stop leaves this false, which would end the read loop below before its
            // first row.
            mUpdatePurgeData = true;
            // clear our display
            Items.Clear();
            // now, find all the logs within our file and add them
            SqlCeCommand c = new SqlCeCommand
                             {
                                 CommandText =
                                     "SELECT SystemID,ProductID,LogFileName,LogDate FROM Systems"
                             };
            SqlCeResultSet r = sqlCe.ExecuteReader(c);
            int i = 0;
            while (r.Read() && mUpdatePurgeData && dataLogger.runLogThread)
            {
                int systemID = r.GetInt32(0);
                int productID = r.GetInt32(1);
                // Rows whose product ID lies past the last Products value are skipped without
                // advancing i, so list rows stay contiguous.
                if (productID < Enum.GetValues(typeof (SqlCeWrapper.Products)).Length)
                {
                    SqlCeWrapper.Products product = (SqlCeWrapper.Products)productID;
                    // The "(this)" mark appears only when the view reads the logger's own
                    // database, not one assigned to sqlCe separately.
                    if (systemID == dataLogger.systemID && sqlCe == dataLogger.sqlCe)
                    {
                        AddSubItem(i, 0, systemID + "(this)");
                    }
                    else
                    {
                        AddSubItem(i, 0, systemID.ToString());
                    }
                    string name = null;
                    // The name is the latest text value of the product's "System Name" parameter;
                    // the product description is used when the parameter is missing, there is no
                    // latest data, or that data is not text.
                    int paramID = sqlCe.GetParamID(product, "System Name");
                    if (paramID >= 0)
                    {
                        SqlCeWrapper.LatestData dat = sqlCe.GetLatestData(systemID, paramID);
                        if (dat != null && dat.textValid)
                            name = sqlCe.GetString(dat.dataTextID);
                    }
                    if (name == null)
                        name = sqlCe.GetProductDescription(product);
                    AddSubItem(i, 1, name);
                    AddSubItem(i, 2, r.GetString(2));
                    AddSubItem(i, 3, "---");
                    AddSubItem(i, 4, "---");
                    AddSubItem(i, 5, "---");
                    DateTime date;
                    // Sync times are always read from dataLogger.sqlCe, even when sqlCe is another
                    // database; a year of 1900 is shown as unknown, the same as a failed lookup.
                    if (dataLogger.sqlCe.GetLaserSyncTime(systemID, -1 /* most recent record*/, out date) &&
                        date.Year != 1900)
                    {
                        AddSubItem(i, 6, date.ToLocalTime().ToString());
                    }
                    else
                    {
                        AddSubItem(i, 6, "(Unknown)");
                    }
                    if (dataLogger.sqlCe.GetAzureSyncTime(systemID, out date) && date.Year != 1900)
                    {
                        AddSubItem(i, 7, date.ToLocalTime().ToString());
                    }
                    else
                    {
                        AddSubItem(i, 7, "(Unknown)");
                    }
                    ++i;
                }
            }
            r.Close();
            r.Dispose();
            c.Dispose();
            // widths of some columns depend on content, the others on their headers
            Columns[1].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            Columns[2].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            Columns[3].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
            Columns[4].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
            Columns[5].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
            Columns[6].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
            Columns[7].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);

            // Start thread to count the data in background
            threadRunning = true;
            // The thread starts only after every row exists, because it writes into rows by the
            // same index order.
            new Thread(UpdatePurgeData)
            {
                Name = "LogFileListView.UpdatePurgeData( Control Thread)"
            }.Start();
        }

        /// <summary>
        /// Only requests a stop and does not wait; threadRunning stays true until the thread exits
        /// and raises threadFinishedEvent.
        /// </summary>
        public void Stop()
        {
            mUpdatePurgeData = false;
        }

        // UpdatePurgeData is a thread method that counts the data rows of each system in the log file and
        // fills in the counts and the first and last dates.
        private void UpdatePurgeData()
        {
            var c = new SqlCeCommand();
            // temporarily suspend purging of data while this is on-going, we don't take kindly to people removing
            // our systems semi-randomly during our operation...
            dataLogger.pausePurge++;
            c.CommandText = "SELECT SystemID,ProductID FROM Systems";
            SqlCeResultSet r = sqlCe.ExecuteReader(c);
            int i = 0;
            // This pass skips the same out-of-range product rows as Update, so i matches the
            // list rows filled there.
            while (r.Read() && mUpdatePurgeData && dataLogger.runLogThread)
            {
                int systemID = r.GetInt32(0);
                int productID = r.GetInt32(1);
                if (productID >= Enum.GetValues(typeof (SqlCeWrapper.Products)).Length)
                    continue;
                SqlCeWrapper.Products product = (SqlCeWrapper.Products) productID;
                DateTime oldDate, date;
                // Counts rows from 1900-01-01 up to now and returns the oldest and newest dates;
                // if Stop interrupts the count, the flag check below leaves this row's "---" in
                // place.
                int rows = sqlCe.CountDataRows(ref mUpdatePurgeData, systemID, product, new DateTime(1900, 1, 1), DateTime.Now, out oldDate, out date);
                if (mUpdatePurgeData)
                {
                    AddSubItem(i, 3, rows.ToString());
                    // With no rows, oldDate and date carry no meaning, so "(no data)" is shown
                    // instead.
                    if (rows > 0)
                    {
                        AddSubItem(i, 4, oldDate.ToShortDateString());
                        AddSubItem(i, 5, date.ToShortDateString());
                    }
                    else
                    {
                        AddSubItem(i, 4, "(no data)");
                        AddSubItem(i, 5, "(no data)");
                    }
                }
                ++i;
            }
            r.Close();
            r.Dispose();
            if (!mUpdatePurgeData)
            {
                // If counting was interrupted in the middle of a set of systems, the rows in question may
                // show 0; clear those so they don't hang around to confuse anybody...
                int itemCount = Items.Count, columnCount = Columns.Count;
                for (i = 0; i < itemCount; i++)
                    for (int j = 0; j < columnCount; j++)
                        if (GetSubItem(i, j) == "0")
                            AddSubItem(i, j, "");
            }
            c.Dispose();
            // Cleared before the event is raised, so a handler may call Update to start a new
            // refresh; the handlers run on this background thread.
            threadRunning = false;
            if (mThreadFinishedEvent != null)
                mThreadFinishedEvent();
            // Matches the increment at the start and runs only after the handlers return.
            dataLogger.pausePurge--;
        }
    }
}
