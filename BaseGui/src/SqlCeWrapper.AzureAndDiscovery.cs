/*
 * Holds schema-upgrade steps, Azure sync and blog bookkeeping, records of recorder IP addresses, a
 * cached string-to-ID table and system deletion, all run against the wrapper's SQL CE database.
 * Most schema steps take a command from the caller and call ExecuteNonQuery on it directly. Public
 * methods build their own command, run it through the wrapper's ExecuteReader, ExecuteNonQuery or
 * ExecuteScalar helpers, and dispose it. The string table is cached in idByName and idToName under
 * syncRoot, and its inserts and system deletion run between WaitForMutex and ReleaseAccessLock.
 * IPv4 addresses are stored as a 32-bit int made from the address bytes.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Net;
using System.Net.Sockets;

namespace BaseGui
{
    public partial class SqlCeWrapper
    {
        /// <summary>
        /// Counts how often each string ID is referenced. For each system row (column 0 is the ID,
        /// column 1 the product type), it reads every param of that product type and takes column 2
        /// of each text row as a string ID. It then adds one for every cached latest-data entry.
        /// Progress is one step per param out of CountProductItems(), and percentage is forced to
        /// 100 at the end.
        /// </summary>
        private Dictionary<int, int> CalculateStringOccurrences(ref int percentage)
        {
            int progressMax = CountProductItems();
            int progress = 0;

            Dictionary<int, int> result = new Dictionary<int, int>();
            SqlCeCommand systemCommand = connection.CreateCommand();
            systemCommand.CommandText = StringLookup.dgf(26029);
            SqlCeResultSet systemResult = ExecuteReader(systemCommand);
            while (systemResult.Read())
            {
                int systemID = systemResult.GetInt32(0);
                Products product = (Products)systemResult.GetInt32(1);
                // This is the same object as systemCommand, so its text and parameters are
                // replaced on every pass of the outer loop.
                SqlCeCommand paramCommand = systemCommand;
                paramCommand.CommandText = "select ParamID from Params where BaseProductType = @BaseProductType";
                paramCommand.Parameters.Clear();
                paramCommand.Parameters.Add("@BaseProductType", (int)product);
                SqlCeResultSet paramResult = ExecuteReader(paramCommand);
                while (paramResult.Read())
                {
                    int paramID = paramResult.GetInt32(0);
                    // A null result skips the text rows, but the param still counts toward
                    // progress.
                    SqlCeResultSet textResult = ReadData(systemID, paramID, textRowsFilter, null);
                    if (textResult != null)
                    {
                        while (textResult.Read())
                        {
                            int stringID = textResult.GetInt32(2);
                            if (result.ContainsKey(stringID))
                                result[stringID]++;
                            else
                                result.Add(stringID, 1);
                        }
                        textResult.Close();
                        textResult.Dispose();
                    }

                    progress++;
                    // Integer arithmetic. With progressMax 8 and progress 3, this gives 300 / 8 =
                    // 37.
                    percentage = 100 * progress / progressMax;
                }
                paramResult.Close();
                paramResult.Dispose();
            }
            systemResult.Close();
            systemResult.Dispose();
            systemCommand.Dispose();
            percentage = 100;
            // latestDataBySystem is refreshed first and then read under syncRoot. Each cached
            // entry adds one to its dataTextID count, on top of the counts from the stored rows.
            LoadLatestData();
            lock (syncRoot)
            {
                foreach (var dictionary in latestDataBySystem.Values)
                {
                    foreach (var latestData in dictionary.Values)
                    {
                        if (result.ContainsKey(latestData.dataTextID))
                            result[latestData.dataTextID]++;
                        else
                            result.Add(latestData.dataTextID, 1);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Trailing whitespace is removed, then at most one of ".0", ".00" or ".000" is cut off the
        /// end. So "1234.0 " becomes "1234" and "1234.000" becomes "1234", while "12.50" stays as
        /// it is. A null serialNumber throws on TrimEnd.
        /// </summary>
        public string TrimSerialNumber(string serialNumber)
        {
            string temp = serialNumber.TrimEnd();
            if (temp.EndsWith(".0"))
                temp = temp.Substring(0, temp.Length - 2);
            else if (temp.EndsWith(".00"))
                temp = temp.Substring(0, temp.Length - 3);
            else if (temp.EndsWith(".000"))
                temp = temp.Substring(0, temp.Length - 4);
            return temp;
        }

        /// <summary>
        /// Adds a nullable int ClientPermissionFlags column to Systems. The statement runs on the
        /// caller's command itself, not through the wrapper helper.
        /// </summary>
        private void UpdateNonSystemTables(SqlCeCommand command)
        {
            command.CommandText = "ALTER TABLE Systems ADD ClientPermissionFlags int";
            command.ExecuteNonQuery();
        }

        private void AddExtendedAlarmInfo(SqlCeCommand command)
        {
            // The table is keyed by (SystemID, Timestamp), so a system can hold only one alarm
            // entry per timestamp.
            command.CommandText = "CREATE TABLE " + extendedAlarmInfoTable + " (SystemID int NOT NULL, Timestamp datetime NOT NULL, ActionTimestamp datetime NOT NULL, Data float NOT NULL, ActionData float NOT NULL, StateWhenAlarmOccured tinyint NOT NULL, NotificationCondition tinyint NOT NULL, NotificationThreshold float NOT NULL, Notes nvarchar(40) NOT NULL, acknowledgementFlags tinyint NOT NULL, CONSTRAINT PK_ExtendedAlarmInfo PRIMARY KEY (SystemID, Timestamp))";
            command.ExecuteNonQuery();
            // The schema version is stored on the same command right after the table exists, so
            // the recorded version reflects this step.
            StoreSetting(command, StringLookup.dgf(26343), schemaVersion);
        }

        /// <summary>
        /// Removes every row of the latest-data table but keeps the table and its constraints.
        /// </summary>
        private void UpdateLatestDataTable(SqlCeCommand command)
        {
            command.CommandText = "DELETE FROM " + LatestDataTableName;
            command.ExecuteNonQuery();
        }

        private void AddDataLatestTable(SqlCeCommand command)
        {
            // There is one row per (SystemID, ParamID). The foreign keys mean the system, the
            // param and the referenced Strings row must all exist before a row can be inserted.
            // samplesCount starts at 0.
            command.CommandText = "CREATE TABLE " + LatestDataTableName + " (SystemID int NOT NULL, ParamID int NOT NULL, Timestamp datetime NOT NULL, DataValue float NULL, StringID int NOT NULL, samplesCount int DEFAULT 0 NOT NULL, CONSTRAINT PK_" + LatestDataTableName + " PRIMARY KEY (SystemID, ParamID), CONSTRAINT FK_" + LatestDataTableName + "_Systems FOREIGN KEY (SystemID) REFERENCES Systems (SystemID), CONSTRAINT FK_" + LatestDataTableName + "_Params FOREIGN KEY (ParamID) REFERENCES Params (ParamID), CONSTRAINT FK_" + LatestDataTableName + "_Strings FOREIGN KEY (StringID) REFERENCES Strings (StringID))";
            command.ExecuteNonQuery();
        }

        private void ExecuteOnDataTable(SqlCeCommand command, int systemID)
        {
            // Same as the three-argument form with an empty suffix, so only the base per-system
            // table name is used.
            ExecuteOnDataTable(command, systemID, "");
        }

        private void ExecuteOnDataTable(SqlCeCommand command, int systemID, string suffix)
        {
            // The statement is made of two looked-up fragments around the per-system data table
            // name plus suffix. It runs through ExecuteScalar and its result is discarded.
            command.CommandText = StringLookup.dgf(26553) + DataTableName(systemID) + suffix + StringLookup.dgf(26511);
            ExecuteScalar(command);
        }

        private void setTablePrimaryKeys(SqlCeCommand command)
        {
            // This makes LocationType required, and it fails if any existing Systems row holds
            // NULL in that column.
            command.CommandText = "ALTER TABLE Systems ALTER COLUMN LocationType int NOT NULL";
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Changes NewTime on every row whose NewTime equals oldTime. It inserts nothing, so if no
        /// row matches, nothing changes.
        /// </summary>
        public void RecordTimeChange(DateTime oldTime, DateTime newTime)
        {
            SqlCeCommand command = connection.CreateCommand();
            command.CommandText = "UPDATE " + timeChangeTable + " SET NewTime = @NewTime WHERE NewTime = @OldTime";
            command.Parameters.Add("@OldTime", oldTime);
            command.Parameters.Add("@NewTime", newTime);
            ExecuteNonQuery(command);
            command.Dispose();
        }

        private void InsertFileModesUpdated(SqlCeCommand command)
        {
            // The insert is positional with two values: SettingsPrivate is put into the SQL text
            // and 'FileModesUpdated' is a literal. The settings table must have exactly these two
            // columns in this order.
            command.CommandText = @"INSERT INTO " + settingsTable + " VALUES (" + SettingsPrivate + ",'FileModesUpdated')";
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Inserts or updates the sync record for one (systemID, paramID). If a record exists, it
        /// is written only when the timestamp, value or text ID differs. A NaN value is stored as
        /// NULL, which GetAzureSyncTime reads back as NaN. Because NaN never equals NaN, a stored
        /// NULL matched against a NaN value always takes the update path.
        /// </summary>
        public void SetAzureSyncTime(int systemID, int paramID, DateTime timeStamp, float dataValue, int dataTextID)
        {
            SqlCeCommand command = new SqlCeCommand();
            DateTime oldTime;
            float oldValue;
            int oldTextID;
            if (GetAzureSyncTime(systemID, paramID, out oldTime, out oldValue, out oldTextID))
            {
                if (timeStamp != oldTime || dataValue != oldValue || dataTextID != oldTextID)
                {
                    command.CommandText = "UPDATE azureSyncLog SET syncedDateTime = @syncedDateTime, mostRecentValue = @mostRecentValue, mostRecentTextID = @mostRecentTextID WHERE systemID = @systemID AND paramID = @paramID";
                    command.Parameters.Add("@syncedDateTime", timeStamp);
                    if (float.IsNaN(dataValue))
                        command.Parameters.Add("@mostRecentValue", DBNull.Value);
                    else
                        command.Parameters.Add("@mostRecentValue", dataValue);
                    command.Parameters.Add("@mostRecentTextID", dataTextID);
                    command.Parameters.Add("@systemID", systemID);
                    command.Parameters.Add("@paramID", paramID);
                    ExecuteNonQuery(command);
                }
            }
            else
            {
                // Positional insert: the values must follow the table's column order (systemID,
                // paramID, syncedDateTime, mostRecentValue, mostRecentTextID).
                command.CommandText = "INSERT INTO azureSyncLog VALUES (@systemID, @paramID, @syncedDateTime, @mostRecentValue, @mostRecentTextID)";
                command.Parameters.Add("@systemID", systemID);
                command.Parameters.Add("@paramID", paramID);
                command.Parameters.Add("@syncedDateTime", timeStamp);
                if (float.IsNaN(dataValue))
                    command.Parameters.Add("@mostRecentValue", DBNull.Value);
                else
                    command.Parameters.Add("@mostRecentValue", dataValue);
                command.Parameters.Add("@mostRecentTextID", dataTextID);
                ExecuteNonQuery(command);
            }
            command.Dispose();
        }

        /// <summary>
        /// Returns true and the stored values when a record for (systemID, paramID) exists.
        /// Otherwise it returns false with 1900-01-01, NaN and -1, which callers can treat as
        /// "never synced".
        /// </summary>
        public bool GetAzureSyncTime(int systemID, int paramID, out DateTime timeStamp, out float dataValue, out int dataTextID)
        {
            bool retVal = false;
            SqlCeCommand command = new SqlCeCommand();
            command.CommandText = "SELECT syncedDateTime,mostRecentValue,mostRecentTextID FROM azureSyncLog WHERE (systemID = @systemID) AND (paramID = @paramID)";
            command.Parameters.Add("@systemID", systemID);
            command.Parameters.Add("@paramID", paramID);
            SqlCeResultSet result = ExecuteReader(command);
            if (result != null && result.Read())
            {  // records exist since last timestamp
                timeStamp = result.GetDateTime(0);
                // Keeps the tick count but marks the value as UTC, since the stored datetime
                // carries no kind.
                timeStamp = new DateTime(timeStamp.Ticks, DateTimeKind.Utc);
                if (result.IsDBNull(1))
                    dataValue = float.NaN;
                else
                    dataValue = result.GetFloat(1);
                dataTextID = result.GetInt32(2);
                retVal = true;
            }
            else
            {
                timeStamp = new DateTime(1900, 1, 1);
                dataValue = float.NaN;
                dataTextID = -1;
            }
            if (result != null)
            {
                result.Close();
                result.Dispose();
            }
            command.Dispose();
            return retVal;
        }

        /// <summary>
        /// Returns the earliest sync time across all params of the system. For example, params
        /// synced at 10:00 and 09:30 give 09:30.
        /// </summary>
        public bool GetAzureSyncTime(int systemID, out DateTime timeStamp)
        {
            bool retVal = false;
            SqlCeCommand command = new SqlCeCommand();
            command.CommandText = "SELECT MIN(syncedDateTime) AS Expr1 FROM azureSyncLog WHERE (systemID = @systemID)";
            command.Parameters.Add("@systemID", systemID);
            SqlCeResultSet result = ExecuteReader(command);
            // MIN over zero rows still yields one row holding NULL, so a Read() that succeeds is
            // not enough and the IsDBNull check decides.
            if (result != null && result.Read() && !result.IsDBNull(0))
            {  // records exist since last timestamp
                timeStamp = result.GetDateTime(0);
                timeStamp = new DateTime(timeStamp.Ticks, DateTimeKind.Utc);
                retVal = true;
            }
            else
                timeStamp = new DateTime(1900, 1, 1);
            if (result != null)
            {
                result.Close();
                result.Dispose();
            }
            command.Dispose();
            return retVal;
        }

        private void UpdateLogChangesFlags(int oldFlags)
        {
            SqlCeCommand command = new SqlCeCommand();
            // Runs a looked-up statement with @SettingValue bound to oldFlags.
            command.CommandText = StringLookup.dgf(25303);
            command.Parameters.Add("@SettingValue", oldFlags);
            ExecuteNonQuery(command);
            command.Dispose();
        }

        private void AddAzureDash(SqlCeCommand command)
        {
            // Each post is keyed by (systemID, timestamp), so two posts for the same system with
            // the same timestamp break the primary key. Content and its location are limited to
            // 3000 characters each.
            command.CommandText = "CREATE TABLE azureBlog (systemID int NOT NULL,timestamp datetime NOT NULL,posted bit NOT NULL,username nvarchar(40) NOT NULL,subject nvarchar(40) NOT NULL, replyID int NOT NULL, content nvarchar(3000) NOT NULL, contentLocation nvarchar(3000) NOT NULL,CONSTRAINT PK_azureBlog PRIMARY KEY (systemID,timestamp), CONSTRAINT FK_azureBlog_Systems FOREIGN KEY (SystemID) REFERENCES Systems (SystemID))";
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Stores a post along with whether it has been posted yet. The timestamp must be kept,
        /// since UpdateAzureBlog finds the row by (systemID, timestamp).
        /// </summary>
        public void PostAzureBlog(int systemID, DateTime timeStamp, bool synced, string username, string subject, string replyID, string content, string path)
        {
            SqlCeCommand command = new SqlCeCommand();
            command.CommandText = "INSERT INTO azureBlog VALUES (@systemID,@timestamp,@posted,@username,@subject,@replyID,@content,@contentLocation)";
            command.Parameters.Add("@systemID", systemID);
            command.Parameters.Add("@timestamp", timeStamp);
            command.Parameters.Add("@posted", synced);
            command.Parameters.Add("@username", username);
            command.Parameters.Add("@subject", subject);
            // An empty replyID becomes -1. Any other value goes to int.Parse, so text that is not
            // a number throws FormatException and null throws ArgumentNullException.
            if (replyID == "")
                command.Parameters.Add("@replyID", -1);
            else
                command.Parameters.Add("@replyID", int.Parse(replyID));
            command.Parameters.Add("@content", content);
            command.Parameters.Add("@contentLocation", path);
            ExecuteNonQuery(command);
            command.Dispose();
        }

        public void UpdateAzureBlog(int systemID, DateTime timeStamp, bool synced)
        {
            SqlCeCommand command = new SqlCeCommand();
            // Changes only the posted flag. The timestamp must equal the stored one exactly, or no
            // row is updated.
            command.CommandText = "UPDATE azureBlog SET posted = @posted WHERE (systemID = @systemID) AND (timestamp = @timestamp)";
            command.Parameters.Add("@posted", synced);
            command.Parameters.Add("@systemID", systemID);
            command.Parameters.Add("@timestamp", timeStamp);
            ExecuteNonQuery(command);
            command.Dispose();
        }

        #region Recorder discovery methods

        private void CreateUnreachableDownlinksTable(SqlCeCommand command)
        {
            // Each address is stored as an int and is the primary key, so the same address cannot
            // be listed twice.
            command.CommandText = "CREATE TABLE " + unreachableDownlinksTable + " (IPv4Address Int NOT NULL,CONSTRAINT PK_"
                + unreachableDownlinksTable + " PRIMARY KEY (IPv4Address))";
            command.ExecuteNonQuery();
        }

        #endregion

        #region Discoveries

        /// <summary>
        /// A literal address is recorded directly with the given hostname. Otherwise the string is
        /// resolved as a hostname, and each IPv4 result is recorded with that string as its
        /// hostname, while IPv6 results are skipped. If resolution throws SocketException, nothing
        /// is recorded.
        /// </summary>
        public void ConnectedToIpAddress(string ipAddress, string hostname)
        {
            IPAddress result;
            // If we already have an IPAddress, just convert that
            if (IPAddress.TryParse(ipAddress, out result))
            {
                ConnectedToIpAddress(result, hostname);
                return;
            }
            // Otherwise we have a hostname, so find the addresses
            try
            {
                foreach (IPAddress address in Dns.GetHostAddresses(ipAddress))
                {
                    if (address.AddressFamily == AddressFamily.InterNetwork)
                        ConnectedToIpAddress(address, ipAddress);
                }
            }
            catch (SocketException)
            {
                // This means Dns couldn't find stuff, so just return
            }
        }
        public void ConnectedToIpAddress(IPAddress ipAddress, string hostname)
        {
            int ipAddr_Int = BitConverter.ToInt32(ipAddress.GetAddressBytes(), 0);
            SqlCeCommand command = new SqlCeCommand();
            command.CommandText = "SELECT Timestamp FROM " + discoveriesTable + " WHERE IPv4Address = @IPv4Address";
            command.Parameters.Clear();
            command.Parameters.Add("@IPv4Address", ipAddr_Int);

            // A null scalar means no row exists for the address. Each branch clears and rebinds
            // the parameters because the statement and its parameter order change.
            if (ExecuteScalar(command) == null)
            {
                command.CommandText = "INSERT INTO " + discoveriesTable + " (IPv4Address, CommsHostName, Timestamp) VALUES (@IPv4Address,@hostname,@timestamp)";
                command.Parameters.Clear();
                command.Parameters.Add("@IPv4Address", ipAddr_Int);
                command.Parameters.Add("@hostname", hostname);
                command.Parameters.Add("@timestamp", DateTime.UtcNow);
            }
            else
            {
                command.CommandText = "UPDATE " + discoveriesTable + " SET CommsHostName = @hostname, Timestamp = @timestamp WHERE IPv4Address = @IPv4Address";
                command.Parameters.Clear();
                command.Parameters.Add("@hostname", hostname);
                command.Parameters.Add("@timestamp", DateTime.UtcNow);
                command.Parameters.Add("@IPv4Address", ipAddr_Int);
            }
            ExecuteNonQuery(command);
            command.Dispose();
        }
        /// <summary>
        /// Lists stored addresses as "a.b.c.d", or "a.b.c.d (host)" when CommsHostName is not
        /// empty. With connectedOnly set, only rows with ConnectionCount above 0 are listed. The
        /// query has no ORDER BY, so the list order is whatever the database returns.
        /// </summary>
        public List<string> RecentIpAddresses(bool connectedOnly)
        {
            List<string> retVal = new List<string>();
            SqlCeCommand command = new SqlCeCommand();
            if (connectedOnly)
                command.CommandText = "SELECT IPv4Address,CommsHostName,Timestamp FROM " + discoveriesTable + " WHERE ConnectionCount > 0";
            else
                command.CommandText = "SELECT IPv4Address,CommsHostName,Timestamp FROM " + discoveriesTable;
            SqlCeResultSet result = ExecuteReader(command);
            if (result != null)
            {
                while (result.Read())
                {
                    // This reverses the BitConverter.ToInt32 conversion used when the row was
                    // written, which restores the original four address bytes.
                    IPAddress address = new IPAddress(BitConverter.GetBytes(result.GetInt32(0)));
                    string hostname = result.GetString(1);
                    if (hostname == "")
                        retVal.Add(address.ToString());
                    else
                        retVal.Add(address.ToString() + " (" + hostname + ")");
                }
                result.Close();
                result.Dispose();
           }
            command.Dispose();
            return retVal;
        }

        /// <summary>
        /// Mirrors ConnectedToIpAddress but writes DiscoveryHostName. Both methods share the
        /// Timestamp column, so whichever ran last sets it.
        /// </summary>
        public void DiscoveredIpAddress(IPAddress ipAddress, string hostname)
        {
            int ipAddr_Int = BitConverter.ToInt32(ipAddress.GetAddressBytes(), 0);
            SqlCeCommand command = new SqlCeCommand();
            command.CommandText = "SELECT Timestamp FROM " + discoveriesTable + " WHERE IPv4Address = @IPv4Address";
            command.Parameters.Clear();
            command.Parameters.Add("@IPv4Address", ipAddr_Int);
            if (ExecuteScalar(command) == null)
            {
                command.CommandText = "INSERT INTO " + discoveriesTable + " (IPv4Address, DiscoveryHostName, Timestamp) VALUES (@IPv4Address,@hostname,@timestamp)";
                command.Parameters.Clear();
                command.Parameters.Add("@IPv4Address", ipAddr_Int);
                command.Parameters.Add("@hostname", hostname);
                command.Parameters.Add("@timestamp", DateTime.UtcNow);
            }
            else
            {
                command.CommandText = "UPDATE " + discoveriesTable + " SET DiscoveryHostName = @hostname, Timestamp = @timestamp WHERE IPv4Address = @IPv4Address";
                command.Parameters.Clear();
                command.Parameters.Add("@hostname", hostname);
                command.Parameters.Add("@timestamp", DateTime.UtcNow);
                command.Parameters.Add("@IPv4Address", ipAddr_Int);
            }
            ExecuteNonQuery(command);
            command.Dispose();
        }

        #endregion

        /// <summary>
        /// Runs one looked-up statement, then reads rows whose column 0 is an int key and column 1
        /// a text. Each non-null text is mapped to a string ID through GetStringID, which inserts
        /// it if needed, and an update binds that ID to the row's key. Rows with NULL text are
        /// skipped.
        /// </summary>
        private void MoveTextToStringIDs(SqlCeCommand command)
        {
            command.CommandText = StringLookup.dgf(28628);
            command.ExecuteNonQuery();
            command.CommandText = StringLookup.dgf(28464);
            SqlCeResultSet result = ExecuteReader(command);
            while (result.Read())
            {
                if (!result.IsDBNull(1))
                {
                    string text = result.GetString(1);
                    int stringID = GetStringID(text);
                    command.CommandText = StringLookup.dgf(28526);
                    command.Parameters.Clear();
                    command.Parameters.Add(StringLookup.dgf(28498), stringID);
                    command.Parameters.Add(StringLookup.dgf(26790), result.GetInt32(0));
                    command.ExecuteNonQuery();
                }
            }
            result.Close();
            result.Dispose();
        }

        /// <summary>
        /// Runs a single looked-up statement on the caller's command.
        /// </summary>
        private void UpdateSchemaTable(SqlCeCommand command)
        {
            command.CommandText = StringLookup.dgf(26798);
            command.ExecuteNonQuery();
        }

        private void UpdateSchemaTables(SqlCeCommand command)
        {
            // Two looked-up statements run in this fixed order on the same command.
            command.CommandText = StringLookup.dgf(26772);
            command.ExecuteNonQuery();
            command.CommandText = StringLookup.dgf(26872);
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Creates its own command for the overload below and disposes it afterwards.
        /// </summary>
        private void RecreateSchemaObjects()
        {
            SqlCeCommand command = connection.CreateCommand();
            RecreateSchemaObjects(command);
            command.Dispose();
        }

        private void RecreateSchemaObjects(SqlCeCommand command)
        {
            // Two looked-up statements run in this fixed order, directly on the given command.
            command.CommandText = StringLookup.dgf(26846);
            command.ExecuteNonQuery();
            command.CommandText = StringLookup.dgf(26736);
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Returns the ID for a string, adding it to the Strings table if it is new. A cache hit
        /// returns without taking the mutex. On a miss, the new row gets nextId and nextId then
        /// advances, so with nextId at 57 a new string is stored as 57 and nextId becomes 58. If
        /// WaitForMutex fails, -1 is returned. syncRoot stays held across the database insert.
        /// </summary>
        public int GetStringID(string newString)
        {
            int stringID = -1;
            lock (syncRoot)
            {
                if (idByName.ContainsKey(newString))
                    return idByName[newString];
                if (WaitForMutex())
                {
                    // The map is checked again after LoadStringIds(nextId), so a string that
                    // call brings in is reused instead of being inserted a second time.
                    LoadStringIds(nextId);
                    if (idByName.ContainsKey(newString))
                        stringID = idByName[newString];
                    else
                    {
                        SqlCeCommand command = connection.CreateCommand();
                        command.CommandText = StringLookup.dgf(26930);
                        command.Parameters.Clear();
                        command.Parameters.Add(StringLookup.dgf(26989), nextId);
                        command.Parameters.Add(StringLookup.dgf(26999), newString);
                        ExecuteNonQuery(command);
                        command.Dispose();
                        // Both maps and nextId are updated only after the insert has run, so
                        // the two dictionaries stay mirror images of each other.
                        idToName.Add(nextId, newString);
                        idByName.Add(newString, nextId);
                        stringID = nextId;
                        nextId++;
                    }
                    // Only reached after WaitForMutex succeeded, so each release matches one
                    // acquisition.
                    ReleaseAccessLock();
                }
            }
            return stringID;
        }

        /// <summary>
        /// Reads only the in-memory map, with no database lookup. Any unknown ID, including -1,
        /// gives an empty string.
        /// </summary>
        public string GetString(int id)
        {
            lock (syncRoot)
            {
                if (idToName.ContainsKey(id))
                    return idToName[id];
                return "";
            }
        }

        public void DeleteSystem(int systemID)
        {
            if (WaitForMutex())
            {
                SqlCeCommand command = new SqlCeCommand();
                command.CommandText = StringLookup.dgf(27007);
                command.Parameters.Add(StringLookup.dgf(27311), systemID);
                SqlCeResultSet result = ExecuteReader(command);
                while (result.Read())
                {
                    command.CommandText = StringLookup.dgf(27313) + DataTableName(systemID, result.GetInt32(0));
                    ExecuteNonQuery(command);
                }
                result.Close();
                result.Dispose();
                command.CommandText = StringLookup.dgf(27313) + DataTableName(systemID);
                ExecuteNonQuery(command);
                command.CommandText = StringLookup.dgf(27269);
                ExecuteNonQuery(command);
                command.CommandText = StringLookup.dgf(27372);
                ExecuteNonQuery(command);
                command.Dispose();
                ReleaseAccessLock();
            }
        }
    }
}
