/*
 * Wraps one SQL Server Compact connection to a log database file and manages its life cycle:
 * opening, checking and upgrading the schema, loading lookup caches, running commands and closing.
 * Open connects under syncRoot, reads the stored SchemaVersion setting, and sends unreadable,
 * locked or older databases to DatabaseUpgradeForm before rebuilding the parameter, product and
 * latest-data caches. The public Execute methods take syncRoot, bind the command to the single
 * connection, and return -1 or null when the connection is not open, so callers must check for
 * those values. The static repairNeeded flag is shared by every instance; it is set by failed
 * opens or locked-file errors and cleared once a load attempt finishes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Threading;
using System.Data.SqlServerCe;
using System.Runtime.InteropServices;
using System.IO;
using DraveLia;


namespace BaseGui
{
	[ComVisible(false)]
    public partial class SqlCeWrapper
    {
        /// <summary>
        /// Schema version this code expects. Open compares the stored SchemaVersion against it: a
        /// lower value brings up the upgrade dialog, and a higher value means the file cannot be
        /// used, so it is either refused or recreated.
        /// </summary>
        public const int schemaVersion = 25;

        /// <summary>
        /// Static, so it is shared across instances and persists between calls. While it is set,
        /// Open skips the schema check and goes straight to the upgrade form in repair mode.
        /// </summary>
        public static bool repairNeeded = false;


        /// <summary>
        /// Null whenever no database is held. CloseConnection resets it to null so Open's null test
        /// can tell a fresh open from a repeated one.
        /// </summary>
        SqlCeConnection connection;
        public   string fileName;

        /// <summary>
        /// Backing delegate for OnStatusUpdate. The explicit add and remove accessors let the class
        /// invoke the handlers directly.
        /// </summary>
        private StatusUpdateDelegate statusHandler;
        private CompactState compactState;

        public event StatusUpdateDelegate OnStatusUpdate
        {
            add { statusHandler += value; }
            remove { statusHandler -= value; }
        }

        /// <summary>
        /// Opens the file with no parent window and creates it if it is absent. Missing-file, SQL
        /// CE and argument exceptions are caught and shown in a message box, and in those cases the
        /// method returns false because ret keeps its initial value.
        /// </summary>
        public bool Open(string _fileName)
        {
            bool ret = false;
            try
            {
                ret = Open(_fileName, null,true);
            }
            catch (System.IO.FileNotFoundException ex)
            {
                // Splitting on both CRLF and LF and rejoining with CRLF makes every line of the
                // exception text appear on its own line in the message box.
                string[] split = ex.ToString().Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
                string messageBoxText = "Exception reading log file (Please check that the file is not open in Excel or any other program):\r\n\r\n";
                foreach (string line in split)
                {
                    messageBoxText += line + "\r\n";
                }

                MessageBox.Show(messageBoxText, "MiniMon", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (SqlCeException ex)
            {
                string[] split = ex.ToString().Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
                string messageBoxText = "Exception reading log file (Please check that the file is not open in Excel or any other program):\r\n\r\n";
                foreach (string line in split)
                {
                    messageBoxText += line + "\r\n";
                }

                MessageBox.Show(messageBoxText, "MiniMon", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }
            catch (ArgumentException ex)
            {
                string[] split = ex.ToString().Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
                string messageBoxText = "Exception reading log file:\r\n\r\n";
                foreach (string line in split)
                {
                    messageBoxText += line + "\r\n";
                }

                MessageBox.Show(messageBoxText, "MiniMon", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return ret;
        }

        /// <summary>
        /// Returns at once with IsOpen when a connection already exists. If the file is missing and
        /// createNew is false, nothing is connected and the method returns false. Otherwise it
        /// connects, validates the schema version, runs any upgrade or repair, and reloads the
        /// caches.
        /// </summary>
        public  bool Open(string _fileName, Form parent, bool createNew)
        {
            bool cannotConnect = false;
            bool upgradeRequired = false;
            bool recreateDatabase = false;
            int schemaVersionAtStartup = 1;
            // The lock covers only the connect step. The schema check and cache loading below run
            // outside it and rely on each Execute method taking syncRoot itself.
            lock (syncRoot)
            {
                if (connection == null)
                {
                    fileName = _fileName;

                    if (!File.Exists(fileName))
                    {
                        if (createNew)
                        {
                            CreateAndOpenDatabase(fileName);
                        }
                    }
                    else
                    {
                        try
                        {
                            Connect();
                        }
                        catch (SqlCeInvalidDatabaseFormatException)
                        {
                            // An unreadable format sets cannotConnect. This skips the schema read,
                            // and the upgrade dialog later runs with callEngineUpgrade set.
                            cannotConnect = true;
                            connection.Close();
                            connection.Dispose();
                        }
                        catch (SqlCeException ex)
                        {
                            // IndexOf > 0 matches NOWAIT anywhere after the first character of the
                            // message. Choosing OK sets the static repairNeeded flag; Cancel
                            // returns the current, unopened state.
                            if (ex.Message.IndexOf("NOWAIT") > 0)
                            {
                                if (MessageBox.Show("Error opening file " + ex.Message + "\r\n\r\nAttempt repair?", 
                                    "TalvoBex Utilities", 
                                    MessageBoxButtons.OKCancel, 
                                    MessageBoxIcon.Error) == DialogResult.OK)
                                {
                                    repairNeeded = true;
                                }
                                else
                                {
                                    return IsOpen;
                                }
                            }
                            else
                            {
                                string[] split = ex.ToString().Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
                                string messageBoxText = "Exception connecting to database:\r\n\r\n";
                                foreach (string line in split)
                                {
                                    messageBoxText += line + "\r\n";
                                }

                                MessageBox.Show(messageBoxText, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return IsOpen;
                            }
                        }
                    }
                }
                else
                {
                    return IsOpen;
                }
            }

            // The version is only read when a usable connection exists and no repair is pending,
            // because both cases are handed to the upgrade dialog instead.
            if (!cannotConnect && !repairNeeded)
            {
                schemaVersionAtStartup = CheckSchemaVersion();
                
                // A missing SchemaVersion setting reads as 1, and UpgradeSchema supplies the
                // version to use instead. For example, a stored 23 sets upgradeRequired, 25 passes
                // straight through, and 26 reaches the newer-file branch.
                if (schemaVersionAtStartup == 1)
                {
                    schemaVersionAtStartup = UpgradeSchema();
                }

                if (schemaVersionAtStartup < schemaVersion)
                {
                    upgradeRequired = true;
                }
                else if (schemaVersionAtStartup > schemaVersion)
                {
                    // With createNew the user may choose to recreate the file, and the old one is
                    // moved aside at the end of this method. Without createNew the connection is
                    // closed and the open fails.
                    if (createNew)
                    {
                        if (MessageBox.Show(parent,
                        "This database was created by a a newer version of TalvoBex Utilities and cannot be opened by this programme. Do you want to create a new version of this database instead?",
                        "TalvoBex Utilities", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                        {

                            recreateDatabase = true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        MessageBox.Show(parent,
                        "This database was created by a a newer version of TalvoBex Utilities and cannot be opened by this programme",
                        "TalvoBex Utilities", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        Close();
                        return false;
                    }
                }
            }

            if (!recreateDatabase)
            {
                // Any of these three flags sends the file through the upgrade dialog. If the
                // dialog reports failure, the connection is closed, so the IsOpen check below
                // skips loading.
                if (cannotConnect || repairNeeded || upgradeRequired)
                {

                    DatabaseUpgradeForm dlg = new DatabaseUpgradeForm(this);
                    dlg.fileName = fileName;
                    dlg.callEngineUpgrade = cannotConnect;
                    dlg.currentSchemaVersion = schemaVersionAtStartup;
                    dlg.compactDatabase = false;
                    dlg.repairDatabase = repairNeeded;
                    dlg.backupDatabase = backupWhenUpgrading;
                    dlg.ShowDialog(parent);

                    if (!dlg.upgradeSucceeded)
                    {
                        Close();
                    }
                }

                if (IsOpen)
                {
                    try
                    {
                        // ClearCache runs first so that no entries from a previously opened file
                        // survive the reload that follows.
                        ClearCache();
                        LoadTableDefinitions();
                        LoadParameters();
                        LoadLatestData();
                        SeedProducts();
                        LoadProductDescriptions();
                        UpdateMissingLoggedData();
                        RemoveDuplicateComments();

                        // SecondId of each cache entry is summed as an estimated row count. For
                        // example, three entries of 400000 give 1200000, which is above 1000000
                        // and triggers compaction.
                        int estimateRowCount = 0;

                        foreach (KeyValuePair<string, CacheEntry> pair in cacheEntries)
                        {
                            estimateRowCount += pair.Value.SecondId;
                        }

                        if (estimateRowCount > 1000000) // database is large, compact it before use.
                        {
                            DatabaseUpgradeForm dlg = new DatabaseUpgradeForm(this);
                            dlg.fileName = fileName;
                            dlg.currentSchemaVersion = schemaVersionAtStartup;
                            dlg.compactDatabase = true;
                            dlg.backupDatabase = false;
                            dlg.ShowDialog(parent);

                            // Table definitions are reloaded because the compaction pass has
                            // rewritten the database.
                            LoadTableDefinitions();
                        }
                    }
                    catch (System.Data.SqlServerCe.SqlCeException ex)
                    {
                        // A SqlCeException whose text starts with the SQL CE namespace prompts the
                        // user to install a newer runtime, and both answers return false. Any
                        // other SqlCeException is swallowed and opening continues.
                        if (ex.ToString().StartsWith("System.Data.SqlServer"))
                        {
                            if (MessageBox.Show(parent, "MiniMon requires a more recent version of the Microsoft windows sql server compact runtime library, available for free at http://www.microsoft.com/download/en/details.aspx?displaylang=en&id=23995, would you like to download it now?", "TalvoBex Utilities", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                            {
                                System.Diagnostics.Process.Start("http://www.microsoft.com/download/en/details.aspx?displaylang=en&id=23995");
                                return false;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }

                    // Reached only after a load attempt that did not return early, so the early
                    // returns leave repairNeeded set.
                    repairNeeded = false;
                }
            }

            // The current file is renamed to a generated backup name. Calling the one-argument
            // Open then finds no file at fileName and creates a fresh database there.
            if (recreateDatabase)
            {
                Close();

                string backupFilename = GenerateBackupName();

                System.IO.File.Move(fileName, backupFilename);

                Open(fileName);
            }

            return IsOpen;
        }

        /// <summary>
        /// The connection string holds only the data source. The field is assigned before Open, so
        /// if Open throws, a non-null but unopened connection remains for the caller to close.
        /// </summary>
        public void Connect()
        {
            connection = new SqlCeConnection("Data Source=" + fileName + ";");
            connection.Open();
        }

         /// <summary>
         /// FileInfo.Length throws FileNotFoundException if fileName no longer exists.
         /// </summary>
         public long GetFileSize()
        {
            System.IO.FileInfo fi = new System.IO.FileInfo(fileName);
            return fi.Length;
        }

        /// <summary>
        /// Returns the SchemaVersion value read through ReadSetting, or 1 when that setting is
        /// absent.
        /// </summary>
        public int CheckSchemaVersion()
        {
     
            SqlCeCommand sqlCommand = connection.CreateCommand();

            int schema;
            if (ReadSetting("SchemaVersion", out schema))
            {
                return schema;
            }

            return 1;
        }

        public bool IsOpen
        {
            get
            {
                // Both conditions are needed because a connection can exist without being open,
                // for example after Connect throws.
                return connection != null && connection.State == ConnectionState.Open;
            }
        }

        public void Close()
        {
            // Cached latest data is flushed while the connection is still open. Only after that is
            // the connection closed, and a FileNotFoundException from the close is ignored.
            FlushLatestDataTable(true);


            try
            {
                CloseConnection();
            }
            catch (System.IO.FileNotFoundException)
            {
            }
        }

        /// <summary>
        /// Idempotent: the lock and the null reset make a second call do nothing.
        /// </summary>
        private void CloseConnection()
        {
            lock (syncRoot)
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                    connection = null;
                }
            }
        }

        // Thread safe functions for working with the log
        #region thread safety

        private bool WaitForMutex()
        {
            // Waits up to 10000 ms for accessMutex and returns false on timeout. An
            // AbandonedMutexException still gives this thread ownership, so it counts as acquired.
            bool ret = false;
    
                try
                {
                    ret = accessMutex.WaitOne(10000);
                }
                catch (System.Threading.AbandonedMutexException)
                {
                    ret = true;
                }
        
            return ret;
        }

        /// <summary>
        /// ReleaseMutex throws unless the calling thread owns the mutex, so this must follow a
        /// successful WaitForMutex on the same thread.
        /// </summary>
        private void ReleaseAccessLock()
        {
            accessMutex.ReleaseMutex();
        }
        #endregion
        
                   

        /// <summary>
        /// Binds the command to the shared connection, prepares it and runs it under syncRoot.
        /// Returns -1 without executing when the database is not open.
        /// </summary>
        public int ExecuteNonQuery( SqlCeCommand sqlCommand)
        {
            int retval = -1;
            lock (syncRoot)
            {
                if (IsOpen)
                {
                    if (connection != null)
                    {
                        sqlCommand.Connection = connection;
                        sqlCommand.Prepare();
                        retval = sqlCommand.ExecuteNonQuery();
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Returns -1 on any SqlCeException. If the error text mentions a locked database file, it
        /// also raises the static repairNeeded flag so that the next Open offers repair.
        /// </summary>
        private int ExecuteNonQuerySafe( SqlCeCommand sqlCommand)
        {
   
            
            int retval = -1;
            try
            {
                retval = ExecuteNonQuery(sqlCommand);
            }
            catch (SqlCeException ex)
            {
                if ((repairNeeded==false) && ex.ToString().IndexOf("The database file is locked") != -1)
                    repairNeeded = true;

                retval = -1;

            }
            return retval;
        }

        /// <summary>
        /// The lock is released as soon as the result set is returned, so rows are read outside
        /// syncRoot. The caller must close and dispose the result set. Returns null when the
        /// database is not open.
        /// </summary>
        public SqlCeResultSet ExecuteReader(SqlCeCommand sqlCommand)
        {
            SqlCeResultSet retval = null;
            lock (syncRoot)
            {
                if (IsOpen)
                {
                    if (connection != null)
                    {
                        sqlCommand.Connection = connection;
                        retval = sqlCommand.ExecuteResultSet(ResultSetOptions.None);
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Returns null both when the database is closed and when the query yields no value, so
        /// callers cannot tell these cases apart.
        /// </summary>
        public object ExecuteScalar(SqlCeCommand sqlCommand)
        {
            object retval = null;
            lock (syncRoot)
            {
                if (IsOpen)
                {
                    if (connection != null)
                    {
                        sqlCommand.Connection = connection;
                        retval = sqlCommand.ExecuteScalar();
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Any SqlCeException is turned into a null result, the same value ExecuteScalar gives for
        /// no row.
        /// </summary>
        private object ExecuteScalarSafe(SqlCeCommand sqlCommand)
        {
            object retval = null;
            try
            {
                retval = ExecuteScalar(sqlCommand);
            }
            catch (SqlCeException)
            {
                retval = null;

            }

            return retval;
        }

        /// <summary>
        /// No IsOpen check is made, so the database must already be open. The lock only covers
        /// creating the transaction.
        /// </summary>
        public SqlCeTransaction BeginTransaction()
        {
            lock (syncRoot)
            {
                return connection.BeginTransaction();
            }
        }



        #region Product ID

        /// <summary>
        /// Rebuilds the product ID to description map from the Products table. A repeated ProductID
        /// would make Dictionary.Add throw ArgumentException.
        /// </summary>
        private void LoadProductDescriptions()
        {
            lock (syncRoot)
            {
                SqlCeCommand sqlCommand = new SqlCeCommand();

                sqlCommand.CommandText = "SELECT ProductID, Description FROM Products";
                SqlCeResultSet resultSet = ExecuteReader(sqlCommand);

                productDescriptions.Clear();

                if (resultSet != null)
                {

                    while (resultSet.Read())
                    {
                        productDescriptions.Add((Products)resultSet.GetInt32(0), resultSet.GetString(1));
                    }
                }

                resultSet.Close();
                resultSet.Dispose();
                sqlCommand.Dispose();
            }
        }

        /// <summary>
        /// Products.Null and any ID not loaded by LoadProductDescriptions both give an empty
        /// string.
        /// </summary>
        public string GetProductDescription(Products productID)
        {
            string retval = "";
            switch (productID)
            {
                case Products.Null:
                    retval = "";
                    break;
                default:
                    if (productDescriptions.ContainsKey(productID))
                    {
                        retval = productDescriptions[productID];
                    }
                    break;

            }

            return retval;
        }

        /// <summary>
        /// Both out values default to an empty string and Products.Null. The method returns true
        /// only when a Systems row matches: column 0 holds the product and column 1 holds the
        /// serial.
        /// </summary>
        public bool GetProductAndSerial(int systemID, out Products productID, out string serial)
        {

            bool retval = false;
            SqlCeCommand sqlCommand = new SqlCeCommand();
            sqlCommand.CommandText = "SELECT ProdID, SerialNumber FROM Systems WHERE SystemID=@SystemID";
            sqlCommand.Parameters.Clear();
            SqlCeParameter sysIDParam = sqlCommand.Parameters.Add("@SystemID", systemID);
            SqlCeResultSet resultSet = ExecuteReader(sqlCommand);

            serial = "";
            productID = Products.Null;

            if (resultSet.Read())
            {
                serial = resultSet.GetString(1);
                productID = (Products)resultSet.GetInt32(0);

                retval = true;

            }

            resultSet.Close();
            resultSet.Dispose();
            resultSet = null;
            sqlCommand.Dispose();
            sqlCommand = null;

            return retval;
        }

        /// <summary>
        /// Returns Products.Null when the database is closed or no Systems row matches systemID.
        /// </summary>
        public Products GetProductID(int systemID)
        {

            {
                SqlCeCommand sqlCommand = new SqlCeCommand();
                sqlCommand.CommandText = "SELECT ProdID FROM Systems WHERE SystemID=@SystemID";
                sqlCommand.Parameters.Clear();
                SqlCeParameter sysIDParam = sqlCommand.Parameters.Add("@SystemID", systemID);
                SqlCeResultSet resultSet = ExecuteReader(sqlCommand);

                Products retval = Products.Null;

                if (resultSet != null)
                {
                    if (resultSet.Read())
                    {
                        retval = (Products)resultSet.GetInt32(0);
                    }

                    resultSet.Close();
                    resultSet.Dispose();
                }

                resultSet = null;
                sqlCommand.Dispose();
                sqlCommand = null;

                return retval;
            }
        }

        /// <summary>
        /// Runs on whatever connection the caller has already set on sqlCommand, bypassing syncRoot
        /// and the IsOpen check.
        /// </summary>
        private void RunMaintenanceCommand(SqlCeCommand sqlCommand)
        {
            sqlCommand.CommandText = "DROP VIEW SystemProduct";
            sqlCommand.ExecuteNonQuery();
        }

        #endregion


        #region Laser file sync
        /// <summary>
        /// Returns false with 1900-01-01, of unspecified kind, when no row exists. A found value
        /// keeps its ticks and is marked UTC without any conversion.
        /// </summary>
        public bool GetLaserSyncTime(int systemID, int paramID, out DateTime timeStamp)
        {
            bool exists = false;
            using (SqlCeCommand sqlCommand = new SqlCeCommand())
            {
                sqlCommand.CommandText = "select top 1 TimeStamp from LaserSync where SystemID=@systemID and ParamID=@paramID";
                sqlCommand.Parameters.Add("@systemID", systemID);
                sqlCommand.Parameters.Add("@paramID", paramID);
                SqlCeResultSet resultSet = ExecuteReader(sqlCommand);
                if (resultSet != null && resultSet.Read())
                {
                    timeStamp = resultSet.GetDateTime(0);
                    timeStamp = new DateTime(timeStamp.Ticks, DateTimeKind.Utc);
                    exists = true;
                }
                else
                    timeStamp = new DateTime(1900, 1, 1);

                if (resultSet != null)
                {
                    resultSet.Close();
                    resultSet.Dispose();
                }

                resultSet = null;
            }
            return exists;
        }

        /// <summary>
        /// Inserts a row when none exists; otherwise it updates only when the time differs.
        /// DateTime inequality compares ticks and ignores Kind, so the same instant passed as local
        /// kind causes no write.
        /// </summary>
        public void SetLaserSyncTime(int systemID, int paramID, DateTime timeStamp)
        {
            using (SqlCeCommand sqlCommand = new SqlCeCommand())
            {
                DateTime oldTimeStamp;
                if (!GetLaserSyncTime(systemID, paramID, out oldTimeStamp))
                {
                    sqlCommand.CommandText = "INSERT INTO LaserSync ([TimeStamp], SystemID, ParamID) values(@timestamp, @systemID, @paramID)";
                    sqlCommand.Parameters.Add("@systemID", systemID);
                    sqlCommand.Parameters.Add("@paramID", paramID);
                    sqlCommand.Parameters.Add("@timestamp", timeStamp);
                    ExecuteNonQuery(sqlCommand);
                }
                else if (timeStamp != oldTimeStamp)
                {
                    sqlCommand.CommandText = "UPDATE LaserSync SET [TimeStamp] = @timestamp where SystemID=@systemID and ParamID=@paramID";
                    sqlCommand.Parameters.Add("@timestamp", timeStamp);
                    sqlCommand.Parameters.Add("@systemID", systemID);
                    sqlCommand.Parameters.Add("@paramID", paramID);
                    ExecuteNonQuery(sqlCommand);
                }
            }
        }
        #endregion

        #region Upgrade database

        /// <summary>
        /// Creates the VersionInfo table with one schemaVersion column, using the connection
        /// already set on sqlCommand.
        /// </summary>
        private void RunCleanupCommand(SqlCeCommand sqlCommand)
        {
            sqlCommand.CommandText = "CREATE TABLE VersionInfo (schemaVersion int NOT NULL)";
            sqlCommand.ExecuteNonQuery(); 
        }
        #endregion

        #region Cache functions
        /// <summary>
        /// Returns null when no Systems row matches systemID or the database is closed.
        /// </summary>
        public string GetHelpCache(int systemID)
        {
            string retVal = null;
            using (SqlCeCommand sqlCommand = new SqlCeCommand())
            {
                sqlCommand.CommandText = "SELECT helpCache FROM Systems WHERE SystemID=@systemid";
                sqlCommand.Parameters.Add("@systemid", systemID);
                SqlCeResultSet resultSet = ExecuteReader(sqlCommand);
                if (resultSet != null && resultSet.Read())
                {
                    retVal = resultSet.GetString(0);
                }

                if (resultSet != null)
                {
                    resultSet.Close();
                    resultSet.Dispose();
                }
            }

            return retVal;
        }

        /// <summary>
        /// Writes when no cached value was read or when the new text differs. For example, an old
        /// "a" and a new "a" cause no write.
        /// </summary>
        public void SetHelpCache(int systemID, string help)
        {
            using (SqlCeCommand sqlCommand = new SqlCeCommand())
            {
                string oldCache = GetHelpCache(systemID);
                {
                    if (oldCache == null)
                    {
                        sqlCommand.CommandText = "UPDATE Systems Set helpCache = @help WHERE SystemID=@systemid";
                        sqlCommand.Parameters.Add("@systemid", systemID);
                        sqlCommand.Parameters.Add("@help", help);

                        ExecuteNonQuery(sqlCommand);

                        return;
                    }
                }

                if (help != oldCache)
                {
                    sqlCommand.CommandText = "UPDATE Systems Set helpCache = @help WHERE SystemID= @systemid";
                    sqlCommand.Parameters.Add("@help", help);
                    sqlCommand.Parameters.Add("@systemid", systemID);

                    ExecuteNonQuery(sqlCommand);
                }
            }
        }
        #endregion



        #region Column ID lookup

        // quick look up of column ID's
        private void LoadParameters()
        {
            // Both maps are emptied first. An empty dictionary is then created for every Products
            // member, so GetParamID never meets a missing product key.
            lock (syncRoot)
            {
                logDataById.Clear();

                foreach (Dictionary<string, LogData> paramMap in logsByProduct.Values)
                {
                    paramMap.Clear();
                }

                logsByProduct.Clear();

                // The cast requires Products to have an int underlying type. The last element of
                // Enum.GetValues is the highest value when all values are non-negative, and rows
                // with a ProdID above it are skipped.
                int[] values = (int[])Enum.GetValues(typeof(Products));
                int lastValue = values[values.Length - 1];

                foreach (Products prod in Enum.GetValues(typeof(Products)))
                {
                    logsByProduct.Add(prod, new Dictionary<string, LogData>());
                }

                SqlCeCommand sqlCommand = new SqlCeCommand();
                sqlCommand.CommandText = "SELECT Cols.ColID, Cols.Param, Cols.Description, Cols.DefaultInterval, Cols.CustomInterval, Cols.DataType, Cols.DefaultLog, Cols.ToLog, ProdID, Cols.AccessLevel  FROM Cols ORDER BY ColID ASC";
                SqlCeResultSet resultSet = ExecuteReader(sqlCommand);

                while (resultSet.Read())
                {
                    if (resultSet.GetInt32(8) <= lastValue)
                    {
                        Products prodID = (Products)resultSet.GetInt32(8);

                        LogData logData = new LogData();
                        logData.ParamID = resultSet.GetInt32(0);
                        logData.param = resultSet.GetString(1);
                        logData.description = resultSet.GetString(2);
                        logData.interval = resultSet.GetInt32(3);
                        logData.defaultInterval = resultSet.GetInt32(4);
                        logData.paramType = (ParamType)resultSet.GetInt32(5);
                        logData.log = resultSet.GetBoolean(6);
                        logData.defaultLog = resultSet.GetBoolean(7);
                        logData.accessLevel = (AccessLevel)resultSet.GetInt32(9);
                        logData.timeStamp = new DateTime(0);
                        logData.databaseTimeStamp = new DateTime(0);
                        logData.dataValid = false;

                        // For a repeated Param name within one product, the lowest ColID stays in
                        // the name map. For example, ColIDs 5 and 9 both named Temp keep 5,
                        // because rows arrive in ascending ColID order. Every row still enters
                        // logDataById.
                        if (!logsByProduct[prodID].ContainsKey(logData.param))
                        {
                            logsByProduct[prodID].Add(logData.param, logData);
                        }
                        else if (logData.ParamID < logsByProduct[prodID][logData.param].ParamID)
                        {
                            logsByProduct[prodID][logData.param] = logData;
                        }

                        logDataById.Add(logData.ParamID, logData);
                    }
                }

                resultSet.Close();
                resultSet.Dispose();
                sqlCommand.Dispose();
            }

        }

        /// <summary>
        /// Returns -1 when the name is unknown for that product. productID must be a key created by
        /// LoadParameters.
        /// </summary>
        public int GetParamID(Products productID, string param)
        {
            int retVal = -1;

                {
                    LogData colName;
                    if (logsByProduct[productID].TryGetValue(param, out colName))
                    {
                        retVal = colName.ParamID;
                    }
                }
          
            return retVal;
        }

        /// <summary>
        /// Returns an empty string when no loaded column has that ID.
        /// </summary>
        public string GetParam(int paramID)
        {
            string retVal = "";

                {
                    LogData logData;
                    if (logDataById.TryGetValue(paramID, out logData))
                    {
                        retVal = logData.param;
                    }

                }


            return retVal;
        }

        #endregion

        #region System ID lookup

        /// <summary>
        /// Returns -1 for Products.Null without touching the database. Otherwise it finds the
        /// system for the product and serial pair, or inserts a new one and returns its generated
        /// ID.
        /// </summary>
        public  int GetSystem(Products productID, string serialNumber)
        {
            int retVal = -1;

            if (productID != Products.Null)
                lock (syncRoot)
                {
                    SqlCeCommand sqlCommand = new SqlCeCommand();
                    sqlCommand.CommandText = "SELECT SystemID FROM Systems WHERE ProdID=@ProdID AND SerialNumber=@Serial";
                    sqlCommand.Parameters.Clear();
                    sqlCommand.Parameters.Add("@ProdID", (int)productID);
                    sqlCommand.Parameters.Add("@Serial", serialNumber);

                    object value = ExecuteScalarSafe(sqlCommand);

                    if (value != null)
                    {
                        // The unbox requires SystemID to come back as an int.
                        retVal = (int)value;
                    }
                    else
                    {
                        // The positional VALUES list fills ProdID, the serial, 0, a help cache of
                        // '</help>' and a fixed time stamp, in the table's column order.
                        sqlCommand.CommandText = "INSERT INTO Systems VALUES(@ProdID, @Serial, 0, '</help>','2000-01-01 00:00:00.0')";
                        ExecuteNonQuery(sqlCommand);

                        sqlCommand.CommandText = "SELECT @@IDENTITY";
                        value = ExecuteScalar(sqlCommand);


                        // @@IDENTITY is returned as a decimal, so it is unboxed as decimal and
                        // then converted to int.
                        retVal = System.Decimal.ToInt32((decimal)value);

                        ExecuteOnDataTable(sqlCommand, retVal);
                    }

                    sqlCommand.Dispose();

                }

            return retVal;
        }
        #endregion
    }
}
