/*
 * Maps parsed serial fields onto logged parameters, purges logged data by age, and runs the
 * background loop that reads flash and old instrument data, syncs with Azure and purges the local
 * database. RunSyncLoop drives everything, taking the shared instance mutex through
 * TryAcquireSyncLock around each Azure sync, purge and blog sync. PurgeOldData walks every known
 * system and either deletes it whole or hands it to PurgeSystemData for per-table trimming.
 * ProcessNotifications raises pausePurge while it handles a batch, and PurgeSystemData waits on
 * that counter before compacting a table. The shared flags runSyncThread, purgeOldData and
 * runLogThread are checked inside the loops so that clearing them stops the work between items.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

using System.Data.SqlServerCe;

using System.IO.Ports;
using System.Windows.Forms;

using System.DirectoryServices;

using DraveLia;
using CommsLibrary;

namespace BaseGui
{
    public partial class DataLogger
    {
        /// <summary>
        /// Parse serial data into categories
        /// </summary>
        private bool TryReadField(string[] lineItem, LogData data)
        {
            // -1 means no field was found; it also covers every product other than the two tested
            // here, which fall straight through to the return of false below.
            int index = -1;
            // The field-count check only requires indexes 0 to 60 to exist; higher indexes such as
            // 61 to 64 and 67 are still bounds-checked after the switch.
            if ((productID == SqlCeWrapper.Products.PaladinCompact || productID == SqlCeWrapper.Products.PaladinCompact145) &&
                lineItem.GetUpperBound(0) >= 60)
            {
                // Cleared before the lookup so that a parameter name with no case keeps dataValid
                // false when the method returns false.
                data.dataValid = false;
                // Each parameter name maps to a fixed column of the split serial line; for example
                // "Port130K" reads lineItem[7].
                switch (data.param)
                {
                    case "Port120K":
                        index = 0;
                        break;
                    case "Port170K":
                        index = 1;
                        break;
                    case "Port100K":
                        index = 2;
                        break;
                    case "Port110K":
                        index = 3;
                        break;
                    case "Port114K":
                        index = 4;
                        break;
                    case "Port140K":
                        index = 5;
                        break;
                    case "Port164K":
                        index = 6;
                        break;
                    case "Port130K":
                        index = 7;
                        break;
                    case "Port134K":
                        index = 8;
                        break;
                    case "Port150K":
                        index = 9;
                        break;
                    case "Port154K":
                        index = 10;
                        break;
                    case "Port160K":
                        index = 11;
                        break;
                    case "Port174K":
                        index = 12;
                        break;
                    case "Port1100K":
                        index = 13;
                        break;
                    case "Port1114K":
                        index = 14;
                        break;
                    case "Port1200K":
                        index = 15;
                        break;
                    case "Port1214K":
                        index = 16;
                        break;
                    case "Port1300K":
                        index = 17;
                        break;
                    case "Port1314K":
                        index = 18;
                        break;
                    case "Port1400K":
                        index = 19;
                        break;
                    case "Port1414K":
                        index = 20;
                        break;
                    case "Port1500K":
                        index = 21;
                        break;
                    case "Port1514K":
                        index = 22;
                        break;

                    case "ClFree":
                        index = 23;
                        break;
                    case "Port220K":
                        index = 24;
                        break;
                    case "Port224K":
                        index = 25;
                        break;
                    case "Port234K":
                        index = 26;
                        break;
                    case "Port240K":
                        index = 27;
                        break;
                    case "Port250K":
                        index = 28;
                        break;
                    case "Port260K":
                        index = 29;
                        break;
                    case "Port270K":
                        index = 30;
                        break;
                    case "Port210K":
                        index = 31;
                        break;
                    case "Port214K":
                        index = 32;
                        break;
                    case "Port270K1":
                        index = 33;
                        break;
                    case "Port2100K":
                        index = 34;
                        break;
                    case "Port2114K":
                        index = 35;
                        break;
                    case "Port2200K":
                        index = 36;
                        break;
                    case "Port2214K":
                        index = 37;
                        break;
                    case "Port2300K":
                        index = 38;
                        break;
                    case "Port2314K":
                        index = 39;
                        break;
                    case "Port2400K":
                        index = 40;
                        break;
                    case "Port2414K":
                        index = 41;
                        break;
                    case "Port2500K":
                        index = 42;
                        break;
                    case "Port2514K":
                        index = 43;
                        break;
                    case "ORPFree":
                        index = 44;
                        break;
                    case "Port320K":
                        index = 45;
                        break;
                    case "Port324K":
                        index = 46;
                        break;
                    case "Port334K":
                        index = 47;
                        break;
                    case "Port340K":
                        index = 48;
                        break;
                    case "Port350K":
                        index = 49;
                        break;
                    case "Port360K":
                        index = 50;
                        break;
                    case "Port370K":
                        index = 51;
                        break;
                    case "Port310K":
                        index = 52;
                        break;
                    case "Port314K":
                        index = 53;
                        break;
                    case "Port370K1":
                        index = 54;
                        break;
                    case "Port3100K":
                        index = 55;
                        break;
                    case "Port3114K":
                        index = 56;
                        break;
                    case "Port3200K":
                        index = 57;
                        break;
                    case "Port3214K":
                        index = 58;
                        break;
                    case "Port3300K":
                        index = 59;
                        break;
                    case "Port3314K":
                        index = 60;
                        break;
                    case "Port3400K":
                        index = 61;
                        break;
                    case "Port3414K":
                        index = 62;
                        break;
                    case "Port3500K":
                        index = 63;
                        break;
                    case "Port3514K":
                        index = 64;
                        break;

                    // The comms status column depends on the product: 67 for PaladinCompact145,
                    // otherwise 64.
                    case "CommsStatus":
                        if (productID == SqlCeWrapper.Products.PaladinCompact145)
                        {
                            index = 67;
                        }
                        else
                        {
                            index = 64;
                        }
                        break;
                }
            }
            // Returns false for an unknown name or when the line is too short for the chosen
            // column, e.g. index 67 on a line whose upper bound is 64; data.text is then left
            // unchanged.
            if(index == -1 || index > lineItem.GetUpperBound(0))return false;
            data.text = lineItem[index];
            // true means the field was present, not that it parsed; a non-numeric value still
            // returns true, with dataValid false.
            data.dataValid = MyFloat.TryParse(data.text, out data.data);
            return true;
        }

        /// <summary>
        /// remove data from a database that is older than a certain age
        /// Does not check the sync time
        /// </summary>
        private void PurgeOldData()
        {
            // A zero threshold turns purging off entirely.
            if (purgeThreshold.Ticks == 0)
            {
                return;
            }
            if(purgeOldData)
            {
                SqlCeCommand cmd = new SqlCeCommand();

                // Data with a timestamp before this cut-off counts as old; with a 30-day threshold
                // it is exactly 30 days before the current UTC time.
                DateTime oldTime = DateTime.UtcNow - purgeThreshold;
                DateTime startPurge = DateTime.Now;
                
                DebugText(NotificationDetails.Level.Debug, "Start Local Purge");
                // Set when the database file size reported by GetFileSize is above 4000 × 1048576;
                // a large file lets old systems be deleted even when they have not been synced.
                bool fileIsBig = sqlCe.GetFileSize() > 4000L * 1048576L;
                // Every system in SystemInfo2 is visited once, each with its product ID, so the
                // newest data and the sync time can be looked up.
                cmd.CommandText = "SELECT sysID, prodID FROM SystemInfo2";
                cmd.Parameters.Clear();
                System.Data.SqlServerCe.SqlCeResultSet rows = sqlCe.ExecuteReader(cmd);
                // Clearing runSyncThread or purgeOldData stops the purge between systems; the
                // reader is still closed below.
                while (runSyncThread && purgeOldData && rows.Read())
                {
                    int sysID = rows.GetInt32(0);
                    SqlCeWrapper.Products prodID = (SqlCeWrapper.Products)rows.GetInt32(1);

                    DateTime mostRecentData = sqlCe.MostRecentData(prodID, sysID);
                    DateTime azureSyncTime;
                    bool getAzureSyncOk = sqlCe.GetAzureSyncTime(sysID, out azureSyncTime);
                    // Azure counts as reachable when the registry value is "Offline" or the cached
                    // intranet flag is set; CheckSolrovioIntranet is not called here, so the flag
                    // may be up to one sync cycle old.
                    bool azureReachable = ((string)(Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\Solrovio\\Filters\\Tanker Guis", "AzureConnection", "")) == "Offline") || connectedToIntranet;

                    // Rebuilding both times from their parts drops fractional seconds and marks
                    // them UTC, so the comparisons below work in whole seconds; azureSyncTime is
                    // rebuilt even when GetAzureSyncOk failed.
                    mostRecentData = new DateTime(mostRecentData.Year, mostRecentData.Month, mostRecentData.Day, mostRecentData.Hour, mostRecentData.Minute, mostRecentData.Second, DateTimeKind.Utc);
                    azureSyncTime = new DateTime(azureSyncTime.Year, azureSyncTime.Month, azureSyncTime.Day, azureSyncTime.Hour, azureSyncTime.Minute, azureSyncTime.Second, DateTimeKind.Utc);

                    // Needs all four conditions: a big file, Azure reachable, and both the newest
                    // data and the last sync older than the cut-off.
                    bool ignoreSyncTimeForThisProduct = fileIsBig && azureReachable && mostRecentData < oldTime && azureSyncTime < oldTime;

                    // A system whose newest data is still inside the threshold is never deleted
                    // whole; it only gets per-table trimming.
                    if(mostRecentData < oldTime)
                    {
                        // An old system is deleted whole when Azure is unreachable, when the
                        // big-file case applies, or when its last sync is at or after its newest
                        // data. Example: newest data 40 days old, synced 35 days ago, 30-day
                        // threshold, so it is deleted.
                        if (!azureReachable || ignoreSyncTimeForThisProduct || (getAzureSyncOk && azureSyncTime >= mostRecentData))
                        {
                            sqlCe.DeleteSystem(sysID);
                            continue;
                        }
                    }

                    // table exists and azure is ok, so get the time that it was last synced, and purge it from there
                    PurgeSystemData(sysID, ignoreSyncTimeForThisProduct);
                }
                // Closed only after the loop, so the reader stays open while systems are deleted
                // and purged.
                rows.Close();
                rows.Dispose();

                // LastPurge is recorded in local time, and only when the purge was not stopped by
                // the thread shutting down.
                if (runSyncThread)
                {
                    sqlCe.StoreSetting("LastPurge", DateTime.Now.ToString());
                }

                DebugText(NotificationDetails.Level.Debug, "Finish Local Purge. Duration (m:s): " + (DateTime.Now - startPurge).ToString());
                cmd.Dispose();
            }
        }

        /// <summary>
        /// purge one system
        /// </summary>
        /// <param name="sysID">the system to purge</param>
        /// <param name="ignoreSyncTime">if true, purge regardless of the Azure sync time</param>
        private void PurgeSystemData(int sysID, bool ignoreSyncTime)
        {
            DebugText(NotificationDetails.Level.Debug, "Purging System " + sysID.ToString());

            int totalPurge = 0;

            // The product ID picks which logging tables from LoggingTables2 belong to this system.
            SqlCeWrapper.Products prodID = sqlCe.GetProductID(sysID);
            SqlCeCommand cmd = new SqlCeCommand();
            cmd.CommandText = "SELECT ID, tableName, post FROM LoggingTables2 WHERE prodId = @prodId";
            cmd.Parameters.Clear();
            cmd.Parameters.Add("@prodId", prodID);
            SqlCeResultSet logTables = sqlCe.ExecuteReader(cmd);

            List<SqlCeParameter> args = new List<SqlCeParameter>();

            // Default cut-off for each table; Azure can only move it earlier, never later.
            DateTime newTime = DateTime.UtcNow - purgeThreshold;

            while (runSyncThread && purgeOldData && logTables.Read())
            {
                int tid = logTables.GetInt32(0);

                // Reset for each table so an earlier table's sync time does not carry over.
                DateTime syncTime = newTime;

                // When ignoreSyncTime is true every row older than the threshold goes, whether or
                // not it reached Azure.
                if (!ignoreSyncTime)
                {
                    // get the time that data in this table was last synced to Azure
                    if ((string)(Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\Solrovio\\Filters\\Tanker Guis", "AzureConnection", "")) == "Offline" || connectedToIntranet)
                    {
                        DateTime azureSyncTime;
                        float srv;
                        int laserID;
                        // The table's own sync time replaces the cut-off only if it is earlier.
                        // Example: threshold 30 days, table synced 45 days ago, so only rows 45 or
                        // more days old are removed and unsynced rows are kept.
                        if (sqlCe.GetAzureSyncTime(sysID, tid, out azureSyncTime, out srv, out laserID))
                        {
                            if (azureSyncTime < syncTime)
                            {
                                syncTime = azureSyncTime;
                            }
                        }
                    }
                }

                string tableName = logTables.GetString(1);

                DebugText(NotificationDetails.Level.Debug, "Start Table Purge, ID: " + sysID.ToString() + " Table: " + tid.ToString() +  " Name: " + tableName);

                args.Clear();
                // The same parameter is built again for the delete below because args is cleared
                // and refilled there.
                args.Add(new SqlCeParameter("@time", syncTime));

                int eligibleRows;
                // first, count the rows that are eligible for deletion
                eligibleRows = sqlCe.CountData(sysID, tid, "ts <= @time", args);

                // Short sleeps between the count and the delete give other threads using the
                // database a chance to run.
                System.Threading.Thread.Sleep(10);
                // next, delete the rows that are eligible for deletion
                if (eligibleRows > 0)
                {
                    // The counted total is passed to DeleteData along with the same condition.
                    args.Clear();
                    args.Add(new SqlCeParameter("@time", syncTime));
                    sqlCe.DeleteData(sysID, tid, "ts <= @time", args, eligibleRows);

                    System.Threading.Thread.Sleep(10);
                    totalPurge += eligibleRows;
                }

                // Waits while logging or notification processing has paused purging, but gives up
                // if the log thread stops.
                while ((pauseLog != 0 || pausePurge != 0) && runLogThread)
                {
                    System.Threading.Thread.Sleep(100);
                }

                // Compaction only runs when nothing is paused and the log thread is still running.
                if (pauseLog == 0 && pausePurge == 0 && runLogThread)
                {
                    // The system currently connected is never compacted here; other systems are
                    // compacted once a table has at least 1000 deleted rows.
                    if ((sysID != systemID) && (sqlCe.DeletedRows(sysID, tid) >= 1000))
                    {
                        sqlCe.CompactDataTable(sysID, tid);
                    }
                }
            }
            logTables.Close();
            logTables.Dispose();
            cmd.Dispose();
            DebugText(NotificationDetails.Level.Debug, "Purged: " + totalPurge.ToString() + " items from System: " + sysID.ToString());
        }

        /// <summary>
        /// Synchronise serial data into the database
        /// Continues until runSyncThread is set false
        /// </summary>
        private void RunSyncLoop()
        {
            // Lets other code see that this loop is active; it is cleared only when the loop
            // exits.
            this.syncThreadRunning = true;

            DateTime now = DateTime.UtcNow;
            // The first Azure sync is attempted no sooner than 30 seconds after the loop starts.
            DateTime nextSync = now.AddSeconds(30);

            // Refreshes the cached intranet flag before the first pass; the return value is not
            // used here.
            CheckSolrovioIntranet();

            while(runSyncThread)
            {
                // The system ID is captured once per pass so a sync and the instrument time update
                // below refer to the same system even if systemID changes meanwhile.
                int thisSysId = this.systemID;
                if(!connectionInProgress)
                {
                    // sync the data in the flash file to this database
                    // flash is used if the laser is off
                    if(accessPending)
                    {
                        // A successful flash read pushes the next Azure sync 30 seconds out and
                        // holds off purging for 5 minutes.
                        if (this.embeddedLogger.ReadFromFlash(paramsList))
                        {
                            accessPending = false;

                            now = DateTime.UtcNow;
                            nextSync = now.AddSeconds(30);

                            this.lastPurgeTime = DateTime.UtcNow.AddMinutes(5);
                        }
                        else if(connectionMode != ConnectionModes.EthernetEP && connectionMode != ConnectionModes.UsbEP)
                        {
                            // Outside the EthernetEP and UsbEP modes a failed flash read is
                            // abandoned; in those two modes accessPending stays set and the read
                            // is retried on the next pass.
                            accessPending = false;
                        }
                    }

                    // Drains all pending old data before syncing; each read delays the Azure sync
                    // by 30 seconds from now.
                    while (runSyncThread && this.embeddedLogger.ReadOldData())
                    {
                        now = DateTime.UtcNow;
                        nextSync = now.AddSeconds(30);
                        // Keeps the next purge at least 5 minutes away while old data keeps
                        // arriving; a purge already further off is left alone.
                        if ((lastPurgeTime - DateTime.UtcNow).TotalMinutes < 5)
                        {
                            this.lastPurgeTime = DateTime.UtcNow.AddMinutes(5);
                        }
                    }

                    // if it is time to sync with azure, do that
                    if (DateTime.UtcNow >= nextSync && !accessPending)
                    {
                        // The intranet check is only made when the registry value is not
                        // "Offline", because of the short-circuit.
                        if ((string)(Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\Solrovio\\Filters\\Tanker Guis", "AzureConnection", "")) == "Offline" || CheckSolrovioIntranet())
                        {
                            // If the lock is not free within one second the sync is skipped, and
                            // nextSync still moves 5 minutes on.
                            if (TryAcquireSyncLock())
                            {
                                AzureSyncService dataSync = new AzureSyncService();
                                dataSync.Notification += new AzureSyncService.NotificationHandler(DebugText);
                                // runSyncThread is passed by reference so the sync cycle can see a
                                // shutdown request while it runs.
                                if (dataSync.RunSyncCycle(this.sqlCe, thisSysId, ref runSyncThread))
                                {
                                    DateTime lastLaserSync;
                                    // The instrument time is only touched when the serial link is
                                    // up and the connected system is still the one that was
                                    // synced.
                                    if (sqlCe.GetLaserSyncTime(thisSysId, -1, out lastLaserSync) && iSerial.connected && thisSysId == systemID)
                                    {
                                        // if the database is newer than the instrument, set the instrument to the database time
                                        // this effectively synchronises the instrument to the database when a Production Filter is replaced.
                                        long lastSyncDbSeconds = lastLaserSync.Ticks / TimeSpan.FromSeconds(1).Ticks;
                                        // Both values are whole seconds. The database value is
                                        // ticks divided by ticks per second, counted from the
                                        // DateTime base year; the instrument's CurDate reply is
                                        // parsed as the same count.
                                        long lastSyncLaserSeconds;
                                        string laserTimeStr;
                                        // The instrument is only moved forward; a reply that does
                                        // not parse or an instrument already newer leaves it
                                        // unchanged.
                                        if (iSerial.GetParam("CurDate", out laserTimeStr) && long.TryParse(laserTimeStr, out lastSyncLaserSeconds) && lastSyncDbSeconds > lastSyncLaserSeconds)
                                        {
                                            iSerial.SendCommand("OpDate " + lastSyncDbSeconds.ToString());
                                        }
                                    }
                                }
                                // Released only inside the branch where the lock was acquired, as
                                // ReleaseMutex requires ownership.
                                ReleaseSyncLock();
                            }
                        }
                        // Reset after every attempt, successful or not, so Azure is tried at most
                        // every 5 minutes.
                        nextSync = DateTime.UtcNow.AddMinutes(5);
                    }

                    // No purge in Offline connection mode or while a flash read is pending; if the
                    // lock is busy the purge is retried on the next one-second pass.
                    if (connectionMode != ConnectionModes.Offline && !accessPending &&
                        DateTime.UtcNow >= lastPurgeTime && TryAcquireSyncLock())
                    {
                        // purge old data from the database
                        // during the Purge, the sync of Serial data should continue (in another thread)
                        // hence the mutex while purging is happening
                        PurgeOldData();
                        ReleaseSyncLock();
                        // After a purge runs, the next one waits a day unless flash or old-data
                        // reads bring it forward.
                        lastPurgeTime = DateTime.UtcNow.AddDays(1);
                    }
                }

                // The blog sync runs even while a connection is in progress.
                if (syncBlogNow && TryAcquireSyncLock())
                {
                    // The request flag is cleared only once the lock is held, so a busy lock
                    // leaves the request pending.
                    syncBlogNow = false;
                    AzureSyncService dsync = new AzureSyncService();
                    dsync.Notification += new AzureSyncService.NotificationHandler(DebugText);
                    dsync.SyncBlogEntries(sqlCe, ref runSyncThread);
                    ReleaseSyncLock();
                }
                // One pass per second keeps the loop from spinning.
                System.Threading.Thread.Sleep(1000);
            }
            // Cleared only after the last pass has finished, so the flag is still set while that
            // pass completes.
            syncThreadRunning = false;
        }

        /// <summary>
        /// gain access to the database
        /// </summary>
        /// <returns>true if access was gained</returns>
        private bool TryAcquireSyncLock()
        {
            // Returns whether this thread now owns instanceMutex; each true result must be
            // followed by ReleaseSyncLock on the same thread.
            bool hasMutex = false;
            try
            {
                // Waits at most 1000 ms, so callers skip their work instead of blocking when the
                // lock is busy.
                hasMutex = instanceMutex.WaitOne(1000);
            }
            catch(AbandonedMutexException)
            {
                // An abandoned mutex is still acquired by this wait, so it is treated as success.
                hasMutex = true;
            }
            return hasMutex;
        }

        /// <summary>
        /// release the database
        /// </summary>
        private void ReleaseSyncLock()
        {
            // Must only be called by the thread that got true from TryAcquireSyncLock, since a
            // Mutex can only be released by its owner.
            instanceMutex.ReleaseMutex();
        }

        public static bool CheckSolrovioIntranet()
        {
            // Asks LDAP whether the current user is authorised at the AnySolrovio level and uses
            // that as the intranet test.
            LdapAccess ldapAccess = new LdapAccess();
            bool isConnected = ldapAccess.Authorized(LdapAccess.Level.AnySolrovio);

            // The access-level change event is raised only when the result differs from the cached
            // value, not on every check.
            if (isConnected != connectedToIntranet)
            {
                connectedToIntranet = isConnected;
                SetAccessLevelChangeEvent();
            }

            // Returns the static cached flag, which other methods read without calling this check
            // again.
            return connectedToIntranet;
        }

        /// <summary>
        /// process a list of notification details
        /// there could be several
        /// </summary>
        /// <param name="details"></param>
        private void ProcessNotifications(List<NotificationDetails> details)
        {
            // A systemID of -1 means flash mode with no product or front panel ID, so the batch is
            // dropped.
            if (systemID == -1)
            {
                // it Flash mode, we can't do the next bit because there is no productID, or frontPanelID, to use
                return;
            }
            // check the ASR state every time
            if (!reconnect && !connectionInProgress)
            {
                // A batch of more than 50 notifications raises the log period by one and sends it
                // to the instrument as "$" followed by the new period.
                if (details.Count > 50)                                 // timeout
                {
                    periodEP++;
                    iSerial.SendCommand("$" + periodEP.ToString());
                    DebugText(NotificationDetails.Level.Info, "- rt $ log period " + periodEP.ToString());
                }
                // Raising pausePurge makes PurgeSystemData wait before compacting while the batch
                // is handled; it is lowered again after the loop.
                pausePurge += 1;                                        // block sync and purge operations
                foreach (NotificationDetails dtl in details)
                {
                    // Updated for every notification, so after the loop it holds the delay of the
                    // last one in the batch.
                    timeOffset = DateTime.UtcNow - dtl.sent;                     // the time delay for the notification

                    // Notifications are skipped until both the parameter list and the new-data
                    // handler are set; only types 'N' and 'A' are handled.
                    if (paramsList != null && newDataHandler != null)
                    {
                        if (dtl.type == 'N' || dtl.type == 'A')
                        {
                            // type N:
                            // a serial packet with parameter name and value pairs
                            // type A:
                            // A procdessed serial packet with parameter name and value pairs and check sums
                            if (dtl.text.StartsWith("ASR ON"))
                            {
                                // A packet starting with "ASR ON" is treated as a new connection
                                // and is not processed as data.
                                RaiseNewConnection(dtl);
                            }
                            else
                            {
                                ProcessNotification(dtl);
                            }
                        }
                    }
                }
                // Pairs with the increment above, so pausePurge returns to its earlier value once
                // the whole batch has been handled.
                pausePurge -= 1;
            }
        }
    }
}
