/*
 * Manages per-parameter sample tables and per-system reader settings in a SQL Server Compact
 * database, plus an in-memory cache of the latest value for each system and parameter. Sample
 * tables are named "D{systemID}_P{paramID}" and count as present only while they are registered in
 * deletedRowCounts and cacheEntries, which EnsureDataTable fills and ReadData clears before
 * rebuilding a table. Reads and counts use the per-parameter table when it is registered, and
 * otherwise filter a per-system "D{systemID}" table by parameterID. Latest values are changed in
 * memory, marked dirty, and written to the latestData table by FlushLatestDataTable at most once a
 * minute unless forced. Most methods that touch the shared dictionaries or open transactions do so
 * inside lock (syncRoot).
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Data.Common;
using System.Data;
using System.Text;

namespace BaseGui
{
    public partial class SqlCeWrapper
    {
        /// <summary>
        /// Attempts to read a mac address and cpu serial.
        /// Return true if successful
        /// </summary>
        public bool GetMacAddress(int systemID, out int cpuSerial, out string macAddress)
        {
            // These defaults are what the out values hold whenever false is returned.
            cpuSerial = -1;
            macAddress = "";
            bool success = false;

            // The lock is held across the whole query, so the command and result set are used
            // while no other syncRoot holder runs.
            lock (syncRoot)
            {
                SqlCeCommand cmd = new SqlCeCommand();
                cmd.CommandText = "SELECT cpuSerial, macAddress FROM readerInfo WHERE systemID=@systemID";
                cmd.Parameters.Clear();
                cmd.Parameters.Add("@systemID", systemID);
                // ExecuteReader can return null here, and that is treated the same as finding no
                // row.
                SqlCeResultSet resultSet = ExecuteReader(cmd);
                if (resultSet != null)
                {
                    if (resultSet.Read())
                    {
                        // Both columns must be non-null. If either is null, the defaults stay and
                        // false is returned even though the row exists.
                        if (!resultSet.IsDBNull(0) && !resultSet.IsDBNull(1))
                        {
                            cpuSerial = resultSet.GetInt32(0);
                            macAddress = resultSet.GetString(1);
                            success = true;
                        }
                    }
                    // The result set is closed and disposed before the command that produced it.
                    resultSet.Close();
                    resultSet.Dispose();
                }
                cmd.Dispose();
            }

            return success;
        }

        /// <summary>
        /// Overwrites both columns for the system's readerInfo row. If no row has that systemID,
        /// the UPDATE matches nothing and nothing is inserted.
        /// </summary>
        public void SetMacAddress(int systemID, int cpuSerial, string macAddress)
        {
            lock (syncRoot)
            {
                SqlCeCommand cmd = new SqlCeCommand();
                cmd.CommandText = "UPDATE readerInfo SET cpuSerial=@cpuSerial, macAddress=@macAddress WHERE systemID=@systemID";
                cmd.Parameters.Clear();
                cmd.Parameters.Add("@cpuSerial", cpuSerial);
                cmd.Parameters.Add("@macAddress", macAddress);
                cmd.Parameters.Add("@systemID", systemID);
                ExecuteNonQuery(cmd);
                cmd.Dispose();
            }
        }

        /// <summary>
        /// Returns the schema version after any repair. Only version 1 is checked: a probe query on
        /// the startSerial and props columns decides whether CreateSchema must run. Any other
        /// version is returned as read.
        /// </summary>
        private int UpgradeSchema()
        {
            int tablesVersion = CheckSchemaVersion();

            if (tablesVersion == 1)
            {
                // If the readerInfo table doesn't have the extra needed rows, throw an exception to cause the table to be recreated
                SqlCeCommand cmd = new SqlCeCommand();
                // The row filter does not matter; the query only has to compile, so a table with
                // no systemID 0 row still passes the probe.
                cmd.CommandText = "SELECT startSerial, props FROM [readerInfo] WHERE systemID=0";
                try
                {
                    // Nothing is read from the result. Success means both columns exist, and a
                    // SqlCeException means at least one is missing.
                    SqlCeResultSet resultSet = ExecuteReader(cmd);
                    resultSet.Close();
                    resultSet.Dispose();
                }
                catch (SqlCeException)
                {
                    CreateSchema();
                    // The version is read again because CreateSchema may have changed it.
                    tablesVersion = CheckSchemaVersion();
                }
            }

            return tablesVersion;
        }

        /// <summary>
        /// Returns true only when the row exists and its serial actually changed. An unchanged
        /// serial returns false, unlike ChangeProduct, which returns true in that case.
        /// </summary>
        public bool ChangeSerialNumber(int systemID, string newSerial)
        {
            bool success = false;

            SqlCeCommand cmd = new SqlCeCommand();
            cmd.CommandText = "SELECT systemID, productID, serialNumber FROM readerInfo WHERE systemID=@systemID";
            cmd.Parameters.Add("@systemID", systemID);
            SqlCeResultSet resultSet = ExecuteReader(cmd);
            if (resultSet != null)
            {
                if (resultSet.Read())
                {
                    // Example: stored "A100" and newSerial "A100" give no write and false. Stored
                    // "A100" and "A200" update the row and clear sync times.
                    if (resultSet.GetString(2) != newSerial)
                    {
                        // The same command is reused, so its parameters are cleared before the
                        // UPDATE's own are added.
                        cmd.CommandText = "UPDATE readerInfo SET serialNumber=@serialNumber WHERE systemID=@systemID";
                        cmd.Parameters.Clear();
                        cmd.Parameters.Add("@serialNumber", newSerial);
                        cmd.Parameters.Add("@systemID", systemID);
                        ExecuteScalar(cmd);
                        // Runs only after the new serial is written.
                        DeleteSyncTimes(systemID);
                        success = true;
                    }
                }
                resultSet.Close();
                resultSet.Dispose();
            }
            cmd.Dispose();

            return success;
        }

        /// <summary>
        /// Returns true whenever the readerInfo row exists, whether or not the product changed. It
        /// returns false only when the result set is null or no row is found.
        /// </summary>
        public bool ChangeProduct(int systemID, Products newProductID)
        {
            bool success = false;

            SqlCeCommand cmd = new SqlCeCommand();
            cmd.CommandText = "SELECT systemID, productID FROM readerInfo WHERE systemID=@systemID";
            cmd.Parameters.Add("@systemID", systemID);
            SqlCeResultSet resultSet = ExecuteReader(cmd);
            if (resultSet != null)
            {
                if (resultSet.Read())
                {
                    // The stored integer is compared with the enum's underlying value, so only a
                    // real change triggers the UPDATE and DeleteSyncTimes.
                    if (resultSet.GetInt32(1) != (int)newProductID)
                    {
                        cmd.CommandText = "UPDATE readerInfo SET productID=@productID WHERE systemID=@systemID";
                        cmd.Parameters.Clear();
                        cmd.Parameters.Add("@productID", newProductID);
                        cmd.Parameters.Add("@systemID", systemID);
                        ExecuteScalar(cmd);
                        DeleteSyncTimes(systemID);
                        success = true;
                    }
                    else
                    {
                        success = true;
                    }
                }
                resultSet.Close();
                resultSet.Dispose();
            }
            cmd.Dispose();

            return success;
        }

        /// <summary>
        /// Probes the per-parameter table with COUNT(*). Returns true if the probe succeeds. If the
        /// probe throws, the table is created inside the same transaction and false is returned, so
        /// false means "had to be created".
        /// </summary>
        public bool CheckDataTableExists(int systemID, int paramID)
        {
            bool success = false;

            lock (syncRoot)
            {
                SqlCeCommand cmd = new SqlCeCommand();
                cmd.Connection = connection;
                // Both the probe and any creation run in this transaction, which is committed on
                // either path.
                SqlCeTransaction transaction = connection.BeginTransaction();
                cmd.Transaction = transaction;

                cmd.CommandText = "SELECT COUNT(*) FROM ";
                // Example: systemID 3, paramID 7 makes "SELECT COUNT(*) FROM D3_P7".
                cmd.CommandText += DataTableName(systemID, paramID);
                try
                {
                    cmd.ExecuteScalar();
                    success = true;
                }
                catch (SqlCeException)
                {
                    // The same command is passed so the CREATE and placeholder insert join the
                    // transaction. EnsureDataTable also registers the table in deletedRowCounts
                    // and cacheEntries.
                    EnsureDataTable(systemID, paramID, "", cmd);
                }

                transaction.Commit();

                cmd.Dispose();
                transaction.Dispose();
            }

            return success;
        }

        /// <summary>
        /// Example: systemID 3, paramID 7 gives "D3_P7".
        /// </summary>
        public string DataTableName(int systemID, int paramID)
        {
            return DataTableName(systemID) + "_P" + paramID.ToString();
        }

        /// <summary>
        /// Example: systemID 3 gives "D3", the per-system table that ReadData and CountData fall
        /// back to.
        /// </summary>
        public string DataTableName(int systemID)
        {
            return "D" + systemID.ToString();
        }

        /// <summary>
        /// An empty suffix makes EnsureDataTable treat this as the main table, so the cache
        /// registration and placeholder row happen.
        /// </summary>
        private void CreateDataTable(int systemID, int paramID)
        {
            CreateDataTableWithNewCommand(systemID, paramID, "");
        }

        private void CreateDataTableWithNewCommand(int systemID, int paramID, string tableNameSuffix)
        {
            SqlCeCommand cmd = new SqlCeCommand();
            EnsureDataTable(systemID, paramID, tableNameSuffix, cmd);
            cmd.Dispose();
        }

        /// <summary>
        /// Creates the sample table with timeStamp as primary key. A non-empty suffix creates only
        /// the side table, such as a copy. The main table additionally gets a placeholder row and
        /// entries in deletedRowCounts and cacheEntries, keyed by the unsuffixed name.
        /// </summary>
        private void EnsureDataTable(int systemID, int paramID, string tableNameSuffix, SqlCeCommand cmd)
        {
            // The suffix is appended inside the brackets. Example: "D3_P7" with suffix "COPY"
            // creates [D3_P7COPY].
            cmd.CommandText = "CREATE TABLE [" + DataTableName(systemID, paramID) + tableNameSuffix + "] ([timeStamp] DATETIME NOT NULL PRIMARY KEY, data REAL, textID INTEGER)";
            ExecuteScalar(cmd);

            bool isMainTable = tableNameSuffix == "";
            if (isMainTable)
            {
                cmd.CommandText = "SELECT productID FROM readerInfo WHERE systemID=@systemID";
                int productID = 0;
                // These parameters are set on the shared command before the productID query runs.
                cmd.Parameters.Clear();
                cmd.Parameters.Add("@systemID", systemID);
                cmd.Parameters.Add("@paramID", paramID);
                cmd.Parameters.Add("@productID", productID);
                ExecuteScalar(cmd);
                // The main table always gets a placeholder row at timeStamp 0, so a
                // real sample can never use timestamp 0 without a primary key clash.
                cmd.CommandText = "INSERT INTO [" + DataTableName(systemID, paramID) + "] ([timeStamp]) VALUES (0)";
                cmd.Parameters.Clear();
                // The INSERT's scalar result must unbox as decimal for the cast below to succeed.
                object nextDataTextIDObject = ExecuteScalar(cmd);
                string dtName = DataTableName(systemID, paramID);
                // Dictionary.Add throws on a duplicate key, so a table must not be registered
                // twice. ReadData removes both entries before calling this again.
                deletedRowCounts.Add(dtName, 0);
                CacheEntry info = new CacheEntry();
                // The decimal is narrowed to int for FirstId, and SecondId starts at zero for a
                // new table.
                info.FirstId = (int)(decimal)nextDataTextIDObject;
                info.SecondId = 0;
                cacheEntries.Add(dtName, info);
            }
        }

        /// <summary>
        /// With the default target of 25, which is at least 23, every readerInfo systemID is
        /// shifted up by one. A target below 23 instead deletes the systemID 0 row. Example: a
        /// target of 22 runs the DELETE.
        /// </summary>
        private void ApplyRetentionPolicy(SqlCeCommand cmd, int targetSchemaVersion = 25)
        {
            int minimum = 23;
            if (targetSchemaVersion >= minimum)
            {
                cmd.CommandText = "UPDATE [readerInfo] SET systemID = systemID + 1";
            }
            else
            {
                cmd.CommandText = "DELETE FROM [readerInfo] WHERE systemID = 0";
            }
            // The chosen statement runs on the caller's command, so it joins any transaction
            // already set on it.
            ExecuteScalar(cmd);
        }

        /// <summary>
        /// Flush the latest data one or more rows into the latestData table
        /// </summary>
        public void FlushLatestDataTable(bool force)
        {
            // Local time is used here and at the reset below, so both ends of the interval are
            // measured the same way.
            TimeSpan diff = DateTime.Now - lastFlushTime;
            double seconds = diff.TotalSeconds;
            if (!force)
            {
                // Without force, a flush happens only after more than 60 seconds; exactly 60.0
                // still returns early.
                if (seconds <= 60.0) return;
            }

            lock (syncRoot)
            {
                // Entries placed in these dictionaries by LoadLatestData or SetLatestData already
                // carry a latestDataID. SetLatestData therefore takes its UPDATE path and does not
                // add to the dictionaries during this loop.
                foreach (Dictionary<int, LatestData> dict in latestDataBySystem.Values)
                {
                    foreach (LatestData latestData in dict.Values)
                    {
                        if (latestData.dirty)
                        {
                            // The lock statement is re-entrant, so SetLatestData's own lock
                            // (syncRoot) does not block while this thread already holds it.
                            SetLatestData(latestData);
                        }
                    }
                }
                // The timer is reset only after every dirty entry has been written.
                lastFlushTime = DateTime.Now;
            }
        }

        /// <summary>
        /// A latestDataID of -1 means the entry has no database row yet: it is inserted, its
        /// identity is read back, and it is added to the cache. Any other ID updates that row. Both
        /// paths choose columns from textValid and dataValid, and clear dirty at the end.
        /// </summary>
        public void SetLatestData(LatestData latestData)
        {
            SqlCeCommand cmd = new SqlCeCommand();

            if (latestData.latestDataID == -1)
            {
                cmd.Parameters.Add("@systemID", latestData.systemID);
                cmd.Parameters.Add("@paramID", latestData.paramID);
                cmd.Parameters.Add("@firstTimeStamp", latestData.firstTimeStamp);
                cmd.Parameters.Add("@lastTimeStamp", latestData.lastTimeStamp);
                cmd.Parameters.Add("@count", latestData.count);
                // Three cases: both valid writes data and text ID and sets dataTextValid to 1;
                // text only writes the text ID and leaves data out; anything else writes only
                // data. Example: dataValid true and textValid false takes the last branch.
                if (latestData.textValid && latestData.dataValid)
                {
                    cmd.CommandText = "INSERT INTO [latestData] (systemID, paramID, firstTimeStamp, lastTimeStamp, count, data, dataTextID, dataTextValid) VALUES (@systemID, @paramID, @firstTimeStamp, @lastTimeStamp, @count, @data, @dataTextID, 1)";
                    cmd.Parameters.Add("@data", latestData.data);
                    cmd.Parameters.Add("@dataTextID", latestData.dataTextID);
                }
                else if (latestData.textValid)
                {
                    cmd.CommandText = "INSERT INTO [latestData] (systemID, paramID, firstTimeStamp, lastTimeStamp, count, dataTextID, dataTextValid) VALUES (@systemID, @paramID, @firstTimeStamp, @lastTimeStamp, @count, @dataTextID, 1)";
                    cmd.Parameters.Add("@dataTextID", latestData.dataTextID);
                }
                else
                {
                    cmd.CommandText = "INSERT INTO [latestData] (systemID, paramID, firstTimeStamp, lastTimeStamp, count, data) VALUES (@systemID, @paramID, @firstTimeStamp, @lastTimeStamp, @count, @data)";
                    cmd.Parameters.Add("@data", latestData.data);
                }
                ExecuteScalar(cmd);

                // SCOPE_IDENTITY returns a numeric value, so it is unboxed as decimal before
                // narrowing to int, as in EnsureDataTable.
                cmd.CommandText = "SELECT SCOPE_IDENTITY()";
                cmd.Parameters.Clear();
                latestData.latestDataID = (int)(decimal)ExecuteScalar(cmd);

                // Only the dictionary update is locked here. The database writes above run under
                // the caller's lock, if any.
                lock (syncRoot)
                {
                    if (!latestDataBySystem.ContainsKey(latestData.systemID))
                    {
                        latestDataBySystem.Add(latestData.systemID, new Dictionary<int, LatestData>());
                    }
                    // The system/parameter pair must not already be cached, because Add throws on
                    // a duplicate. By the time this runs, the row has already been inserted.
                    latestDataBySystem[latestData.systemID].Add(latestData.paramID, latestData);
                }
            }
            else
            {
                // The UPDATE never changes systemID or paramID. In the text-only branch, the
                // stored data column keeps its previous value.
                cmd.Parameters.Add("@firstTimeStamp", latestData.firstTimeStamp);
                cmd.Parameters.Add("@lastTimeStamp", latestData.lastTimeStamp);
                cmd.Parameters.Add("@count", latestData.count);
                if (latestData.textValid && latestData.dataValid)
                {
                    cmd.CommandText = "UPDATE [latestData] SET firstTimeStamp=@firstTimeStamp, lastTimeStamp=@lastTimeStamp, count=@count, data=@data, dataTextID=@dataTextID WHERE latestDataID=@latestDataID";
                    cmd.Parameters.Add("@data", latestData.data);
                    cmd.Parameters.Add("@dataTextID", latestData.dataTextID);
                }
                else if (latestData.textValid)
                {
                    cmd.CommandText = "UPDATE [latestData] SET firstTimeStamp=@firstTimeStamp, lastTimeStamp=@lastTimeStamp, count=@count, dataTextID=@dataTextID WHERE latestDataID=@latestDataID";
                    cmd.Parameters.Add("@dataTextID", latestData.dataTextID);
                }
                else
                {
                    cmd.CommandText = "UPDATE [latestData] SET firstTimeStamp=@firstTimeStamp, lastTimeStamp=@lastTimeStamp, count=@count, data=@data WHERE latestDataID=@latestDataID";
                    cmd.Parameters.Add("@data", latestData.data);
                }
                // The row key is added after the branch, so all three UPDATE variants share it.
                cmd.Parameters.Add("@latestDataID", latestData.latestDataID);
                ExecuteScalar(cmd);
            }

            cmd.Dispose();

            // Reached only if the writes above did not throw, so a failed write leaves the entry
            // dirty for the next flush.
            latestData.dirty = false;
        }

        /// <summary>
        /// Rebuilds the cache from the latestData table. When several rows share a system and
        /// parameter, the one with the latest lastTimeStamp is kept.
        /// </summary>
        private void LoadLatestData()
        {
            lock (syncRoot)
            {
                foreach (Dictionary<int, LatestData> dict in latestDataBySystem.Values)
                {
                    // Inner dictionaries are emptied before the outer one is cleared, so any
                    // reference a caller still holds to an inner dictionary also becomes empty.
                    dict.Clear();
                }
                latestDataBySystem.Clear();

                SqlCeCommand cmd = new SqlCeCommand();
                cmd.CommandText = "SELECT latestDataID, systemID, paramID, firstTimeStamp, lastTimeStamp, count, data, dataTextID FROM [latestData]";
                SqlCeResultSet resultSet = ExecuteReader(cmd);
                if (resultSet != null)
                {
                    while (resultSet.Read())
                    {
                        LatestData latestData = new LatestData();
                        latestData.latestDataID = resultSet.GetInt32(0);
                        latestData.systemID = resultSet.GetInt32(1);
                        latestData.paramID = resultSet.GetInt32(2);
                        latestData.firstTimeStamp = resultSet.GetDateTime(3);
                        latestData.lastTimeStamp = resultSet.GetDateTime(4);
                        latestData.count = resultSet.GetInt32(5);
                        // A null data column leaves dataValid false and data at its default.
                        if (!resultSet.IsDBNull(6))
                        {
                            latestData.dataValid = true;
                            // REAL columns are read as float.
                            latestData.data = resultSet.GetFloat(6);
                        }
                        // dataTextValid is not read; textValid is set whenever dataTextID is
                        // non-null.
                        if (!resultSet.IsDBNull(7))
                        {
                            latestData.textValid = true;
                            latestData.dataTextID = resultSet.GetInt32(7);
                        }

                        if (!latestDataBySystem.ContainsKey(latestData.systemID))
                        {
                            latestDataBySystem.Add(latestData.systemID, new Dictionary<int, LatestData>());
                        }
                        if (!latestDataBySystem[latestData.systemID].ContainsKey(latestData.paramID))
                        {
                            latestDataBySystem[latestData.systemID].Add(latestData.paramID, latestData);
                        }
                        else if (latestData.lastTimeStamp > latestDataBySystem[latestData.systemID][latestData.paramID].lastTimeStamp)
                        {
                            latestDataBySystem[latestData.systemID][latestData.paramID] = latestData;
                        }
                    }
                    resultSet.Close();
                    resultSet.Dispose();
                }
                cmd.Dispose();
            }
        }

        /// <summary>
        /// Return the data in the latest data dictionary
        /// </summary>
        public LatestData GetLatestData(int systemID, int paramID)
        {
            // Null is returned when either the system or the parameter is not cached. Otherwise
            // the cached object itself is returned, so changes the caller makes are seen by the
            // cache and the next flush.
            LatestData latestData = null;
            lock (syncRoot)
            {
                if (latestDataBySystem.ContainsKey(systemID))
                {
                    if (latestDataBySystem[systemID].ContainsKey(paramID))
                    {
                        latestData = latestDataBySystem[systemID][paramID];
                    }
                }
            }
            return latestData;
        }

        /// <summary>
        /// Return the data in the latest data dictionary
        /// </summary>
        public LatestData GetLatestData(Products productID, int systemID, string param)
        {
            // The parameter name is resolved to an ID through GetParamID, and the lookup then
            // proceeds as in the other overload.
            int paramID = GetParamID(productID, param);
            return GetLatestData(systemID, paramID);
        }

        /// <summary>
        /// Return true if the specified data table exists
        /// </summary>
        private bool HasDataTable(int systemID, int paramID)
        {
            // Existence is judged only from the in-memory registration made by EnsureDataTable,
            // not by querying the database.
            string tableName = DataTableName(systemID, paramID);
            return deletedRowCounts.ContainsKey(tableName);
        }

        /// <summary>
        /// Rebuild the data table once enough rows have been deleted from it
        /// </summary>
        public void CompactDataTable(int systemID, int paramID)
        {
            // Example: 999 deleted rows does nothing; 1000 or more starts a rebuild, provided the
            // table is registered and the mutex is obtained.
            int count = DeletedRows(systemID, paramID);

            if (count >= 1000)
            {
                if (HasDataTable(systemID, paramID))
                {
                    // If WaitForMutex returns false, the rebuild is skipped. ReleaseAccessLock in
                    // the finally block runs only on the path where the mutex was obtained.
                    if (WaitForMutex())
                    {
                        SqlCeCommand cmd = new SqlCeCommand();
                        cmd.Connection = connection;
                        SqlCeTransaction transaction = connection.BeginTransaction();
                        cmd.Transaction = transaction;
                        string tableName = DataTableName(systemID, paramID);
                        string tableNameCopy = tableName + "COPY";
                        try
                        {
                            // A leftover copy table is dropped first. The exception raised when no
                            // copy exists is ignored.
                            cmd.CommandText = "DROP TABLE " + tableNameCopy;
                            cmd.ExecuteScalar();
                        }
                        catch (SqlCeException) { }
                        try
                        {
                            // The copy gets the same columns and primary key that EnsureDataTable
                            // creates.
                            cmd.CommandText = "CREATE TABLE [" + tableNameCopy + "] ([timeStamp] DATETIME NOT NULL PRIMARY KEY, data REAL, textID INTEGER)";
                            cmd.ExecuteScalar();
                            // Every row is copied in timestamp order, including the placeholder
                            // row, into a table with no deleted-row gaps.
                            cmd.CommandText = "INSERT INTO [" + tableNameCopy + "] SELECT [timeStamp], data, textID FROM " + tableName + " ORDER BY [timeStamp]";
                            cmd.ExecuteScalar();
                            cmd.CommandText = "DROP TABLE " + tableName;
                            cmd.ExecuteScalar();
                            // The rebuilt table takes the original name, so DataTableName keeps
                            // resolving to it.
                            cmd.CommandText = "RENAME TABLE " + tableNameCopy + " TO " + tableName;
                            cmd.ExecuteScalar();
                            cmd.CommandText = "INSERT INTO [dataTableCache] (systemID, paramID, databaseName) VALUES (@systemID, @paramID, @tableName)";
                            cmd.Parameters.Clear();
                            cmd.Parameters.Add("@systemID", systemID);
                            cmd.Parameters.Add("@paramID", paramID);
                            cmd.Parameters.Add("@tableName", tableName);
                            cmd.ExecuteNonQuery();
                            // Resetting the count means the next compaction waits for another 1000
                            // deletions.
                            deletedRowCounts[tableName] = 0;
                            // EnsureDataTable and ReadData add and remove keys in deletedRowCounts
                            // and cacheEntries together. A table that passed HasDataTable is
                            // therefore expected to be in cacheEntries too.
                            cacheEntries[tableName].SecondId = 0;
                            transaction.Commit();
                        }
                        catch (SqlCeException)
                        {
                            // A SqlCeException anywhere from the CREATE to the cache insert rolls
                            // the whole sequence back.
                            transaction.Rollback();
                        }
                        finally
                        {
                            cmd.Dispose();
                            transaction.Dispose();
                            ReleaseAccessLock();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns 0 for a table that is not registered, which also keeps CompactDataTable from
        /// acting on it.
        /// </summary>
        public int DeletedRows(int systemID, int paramID)
        {
            string tableName = DataTableName(systemID, paramID);
            int rows = 0;
            if (deletedRowCounts.ContainsKey(tableName))
            {
                rows = deletedRowCounts[tableName];
            }
            return rows;
        }

        /// <summary>
        /// A systemID of -1 returns null. Otherwise the method queries the registered per-parameter
        /// table, or the per-system table filtered by parameterID, and on a SqlCeException tries to
        /// rebuild the table and re-run the query. The caller's DateTime parameters are converted
        /// to UTC in place, so the caller's objects are modified.
        /// </summary>
        public SqlCeResultSet ReadData(int systemID, int paramID, string sqlOptions, List<SqlCeParameter> parameters)
        {
            SqlCeResultSet resultSet = null;
            if (systemID != -1) // New style data retrieval
            {
                SqlCeCommand cmd = new SqlCeCommand();

                // Fix any datetime parameters that are not UTC
                if (parameters != null)
                {
                    foreach (SqlCeParameter parameter in parameters)
                    {
                        if (parameter.DbType == DbType.DateTime)
                        {
                            // Every parameter typed DbType.DateTime must hold a DateTime value for
                            // this cast.
                            DateTime dt = (DateTime)parameter.Value;
                            if (dt.Kind != DateTimeKind.Utc)
                            {
                                // Both Local and Unspecified kinds are converted. ToUniversalTime
                                // treats Unspecified as local time.
                                dt = dt.ToUniversalTime();
                                parameter.Value = dt;
                            }
                        }
                    }
                }

                bool tableExists = HasDataTable(systemID, paramID);
                cmd.Parameters.Clear();
                string tableName;
                if (tableExists)
                {
                    tableName = DataTableName(systemID, paramID);
                    // sqlOptions is appended unchanged. An empty string gives a plain SELECT of
                    // the whole table.
                    cmd.CommandText = "SELECT * FROM [" + tableName + "] " + sqlOptions;
                }
                else
                {
                    tableName = DataTableName(systemID);
                    // The per-system table keeps every parameter's rows, told apart by the
                    // parameterID column.
                    cmd.CommandText = "SELECT * FROM [" + tableName + "] WHERE parameterID=@dataType";
                    cmd.Parameters.Add("@dataType", paramID);
                    // A caller's clause "WHERE x > @a" becomes "... WHERE parameterID=@dataType AND
                    // x > @a": Substring(5) drops "WHERE" but keeps the following space, so the
                    // two conditions are joined rather than a second WHERE being added.
                    if (sqlOptions.StartsWith("WHERE "))
                    {
                        cmd.CommandText += " AND " + sqlOptions.Substring(5);
                    }
                    else
                    {
                        // Options that are not a WHERE clause, such as an ORDER BY, follow the
                        // parameterID filter directly.
                        cmd.CommandText += " " + sqlOptions;
                    }
                }
                if (parameters != null)
                {
                    foreach (SqlCeParameter parameter in parameters)
                    {
                        // The caller's parameter objects are added after @dataType, so their names
                        // must not clash with it.
                        cmd.Parameters.Add(parameter);
                    }
                }
                try
                {
                    resultSet = ExecuteReader(cmd);
                }
                catch (SqlCeException e)
                {
                    // For a registered per-parameter table, recovery is tried only when RowExists
                    // or TableExists reports false. Otherwise the original exception is rethrown.
                    if (tableExists)
                    {
                        if (!RowExists(tableName, "timeStamp") || !TableExists(tableName))
                        {
                            // Add the needed index or fields to the table
                            cmd.Parameters.Clear();
                            cmd.Dispose();
                            cmd = new SqlCeCommand();
                            int pragmaCount = 0;
                            // When the error says an object name already exists, the index
                            // PK_millisecondsSinceEpoch is counted. A nonzero count rethrows
                            // instead of rebuilding.
                            if (e.Message.Contains("There is already an object named "))
                            {
                                cmd.CommandText = "SELECT COUNT(*) FROM sys.indexes WHERE object_id = OBJECT_ID(N'" + tableName + "') AND name = N'PK_millisecondsSinceEpoch'";
                                pragmaCount = (int)ExecuteScalar(cmd);
                            }
                            // A count of zero, which is also the value when the message did not
                            // match, leads to the rebuild below.
                            if (pragmaCount == 0)
                            {
                                lock (syncRoot)
                                {
                                    // The key change, the re-registration and the commit all run
                                    // in one transaction under syncRoot.
                                    SqlCeTransaction trans = connection.BeginTransaction();
                                    cmd.Transaction = trans;

                                    if (e.Message.Contains("There is already an object named "))
                                    {
                                        cmd.CommandText = "DROP INDEX millisecondsSinceEpoch FROM [" + tableName + "]";
                                        ExecuteNonQuery(cmd);
                                    }

                                    // A primary key on timeStamp is added to the existing table.
                                    cmd.CommandText = "ALTER TABLE [" + tableName + "] ADD PRIMARY KEY ([timeStamp])";
                                    cmd.Parameters.Clear();
                                    cmd.Parameters.Add("@systemID", systemID);
                                    cmd.Parameters.Add("@dataType", paramID);
                                    ExecuteNonQuery(cmd);

                                    // Both registrations are removed first, because
                                    // EnsureDataTable adds them with Dictionary.Add, which throws
                                    // on a duplicate.
                                    deletedRowCounts.Remove(tableName);
                                    cacheEntries.Remove(tableName);

                                    // The transaction's command is passed, so EnsureDataTable's
                                    // statements commit together with the key change.
                                    EnsureDataTable(systemID, paramID, "", cmd);

                                    trans.Commit();
                                    trans.Dispose();

                                    cmd.Dispose();
                                    cmd = new SqlCeCommand();
                                    // The retry queries the per-parameter table with the caller's
                                    // options and parameters, exactly as on the first attempt.
                                    cmd.CommandText = "SELECT * FROM [" + tableName + "] " + sqlOptions;
                                    if (parameters != null)
                                    {
                                        foreach (SqlCeParameter parameter in parameters)
                                        {
                                            cmd.Parameters.Add(parameter);
                                        }
                                    }
                                    resultSet = ExecuteReader(cmd);
                                }
                            }
                            else
                            {
                                throw e;
                            }
                        }
                        else
                        {
                            throw e;
                        }
                    }
                    else if (!TableExists(tableName))
                    {
                        cmd.Parameters.Clear();
                        cmd.Dispose();
                        cmd = new SqlCeCommand();
                        lock (syncRoot)
                        {
                            SqlCeTransaction trans = connection.BeginTransaction();
                            cmd.Transaction = trans;
                            ExecuteOnDataTable(cmd, systemID);
                            trans.Commit();
                            trans.Dispose();

                            cmd.Dispose();
                            cmd = new SqlCeCommand();
                            // The retry uses only the caller's sqlOptions and parameters on the
                            // per-system table.
                            cmd.CommandText = "SELECT * FROM [" + tableName + "] " + sqlOptions;
                            if (parameters != null)
                            {
                                foreach (SqlCeParameter parameter in parameters)
                                {
                                    cmd.Parameters.Add(parameter);
                                }
                            }
                            resultSet = ExecuteReader(cmd);
                        }
                    }
                }
                // The returned result set is not closed here; the caller reads it and closes it.
                cmd.Dispose();
            }

            return resultSet;
        }

        /// <summary>
        /// Builds the same query as ReadData but with COUNT(*). It has no recovery path, so a
        /// SqlCeException reaches the caller. A systemID of -1 returns 0.
        /// </summary>
        public int CountData(int systemID, int paramID, string sqlOptions, List<SqlCeParameter> parameters)
        {
            int count = 0;
            if (systemID != -1) // New style data retrieval
            {
                SqlCeCommand cmd = new SqlCeCommand();

                // Fix any datetime parameters that are not UTC
                if (parameters != null)
                {
                    foreach (SqlCeParameter parameter in parameters)
                    {
                        if (parameter.DbType == DbType.DateTime)
                        {
                            DateTime dt = (DateTime)parameter.Value;
                            if (dt.Kind != DateTimeKind.Utc)
                            {
                                dt = dt.ToUniversalTime();
                                parameter.Value = dt;
                            }
                        }
                    }
                }

                bool tableExists = HasDataTable(systemID, paramID);
                cmd.Parameters.Clear();
                string tableName;
                if (tableExists)
                {
                    tableName = DataTableName(systemID, paramID);
                    cmd.CommandText = "SELECT COUNT(*) FROM [" + tableName + "] " + sqlOptions;
                }
                else
                {
                    tableName = DataTableName(systemID);
                    cmd.CommandText = "SELECT COUNT(*) FROM [" + tableName + "] WHERE parameterID=@dataType";
                    cmd.Parameters.Add("@dataType", paramID);
                    // Same clause joining as in ReadData: "WHERE x > @a" becomes "WHERE
                    // parameterID=@dataType AND x > @a".
                    if (sqlOptions.StartsWith("WHERE "))
                    {
                        cmd.CommandText += " AND " + sqlOptions.Substring(5);
                    }
                    else
                    {
                        cmd.CommandText += " " + sqlOptions;
                    }
                }
                if (parameters != null)
                {
                    foreach (SqlCeParameter parameter in parameters)
                    {
                        cmd.Parameters.Add(parameter);
                    }
                }
                // The COUNT(*) result must unbox as int for this cast.
                count = (int)ExecuteScalar(cmd);

                cmd.Dispose();
            }

            return count;
        }
    }
}
