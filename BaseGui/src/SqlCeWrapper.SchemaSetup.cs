/*
 * Builds and updates the local SQL Server Compact schema. Most steps run their DDL through
 * ExecuteStatements on one command the caller supplies, so the caller owns its connection. The
 * repair steps build their own command and pass it to the wrapper's ExecuteNonQuery instead. Steps
 * depend on each other's tables: the views read CreateParamTables' tables, and the repairs need
 * LaserSync, azureSyncLog, Systems, readerInfo and azureBlog.
 */
using System.Data.SqlServerCe;

namespace BaseGui
{
    /// <summary>
    /// The schema steps of CreateSchema and the upgrades. Each step creates the tables and columns
    /// that the wrapper's own queries use.
    /// </summary>
    public partial class SqlCeWrapper
    {
        private const string settingsTable = "Settings";
        private const int SettingsPrivate = 1;
        private const string LatestDataTableName = "latestData";
        private const string discoveriesTable = "Discoveries";
        private const string unreachableDownlinksTable = "UnreachableDownlinks";
        private const string extendedAlarmInfoTable = "ExtendedAlarmInfo";
        private const string timeChangeTable = "TimeChanges";
        private const string textRowsFilter = "WHERE textID IS NOT NULL";
        private const string conv_CreateSystem = "INSERT INTO System (SerialNum, ID) VALUES (@UserSN, @ProductID)";

        /// <summary>
        /// Runs the statements in order on the same command. The first one that throws stops the
        /// rest, and the ones already run are not undone here. Parameters already on cmd stay
        /// attached.
        /// </summary>
        private static void ExecuteStatements(SqlCeCommand cmd, params string[] statements)
        {
            foreach (string statement in statements)
            {
                cmd.CommandText = statement;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// A database without settings is at version 1; this creates the settings table and stores
        /// the version.
        /// </summary>
        private void StoreSchemaVersion(SqlCeCommand cmd)
        {
            // The CREATE runs first, so on a database that already has Settings it throws and
            // nothing is inserted.
            ExecuteStatements(cmd, "CREATE TABLE " + settingsTable + " (SettingValue int, SettingName nvarchar(100) NOT NULL PRIMARY KEY)");
            cmd.CommandText = "INSERT INTO " + settingsTable + " (SettingValue, SettingName) VALUES (@SettingValue, @SettingName)";
            // Clearing before binding keeps parameters left on the shared command out of the
            // INSERT. The clear afterwards hands the next step a command with none.
            cmd.Parameters.Clear();
            cmd.Parameters.Add("@SettingValue", schemaVersion);
            cmd.Parameters.Add("@SettingName", "SchemaVersion");
            cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();
        }

        /// <summary>
        /// Systems takes GetSystem's five positional values after its identity column; ProductID
        /// and Serial are the names other queries give ProdID and SerialNumber.
        /// </summary>
        private void CreateSystemTables(SqlCeCommand cmd)
        {
            // SystemID counts up from 1 in steps of 1. The computed columns only mirror stored
            // ones, so inserts must fill ProdID and SerialNumber themselves. readerInfo holds at
            // most one row per systemID.
            ExecuteStatements(cmd,
                "CREATE TABLE Systems (SystemID int IDENTITY(1,1) PRIMARY KEY, ProdID int NOT NULL, SerialNumber nvarchar(40) NOT NULL, LocationType int NOT NULL, helpCache ntext, LogDate datetime, ProductID AS (ProdID), Serial AS (SerialNumber), WRapID AS (ProdID), SernoId AS (SystemID))",
                "CREATE TABLE readerInfo (systemID int NOT NULL PRIMARY KEY, productID int, serialNumber nvarchar(40), cpuSerial int, macAddress nvarchar(40), startSerial nvarchar(40), props ntext)",
                "CREATE TABLE Strings (StringID int NOT NULL PRIMARY KEY, DataString ntext NOT NULL)");
        }

        private void CreateParamTables(SqlCeCommand cmd)
        {
            // RunMaintenanceScript's views read these two tables, so this step has to run before
            // it.
            ExecuteStatements(cmd,
                "CREATE TABLE LaserCapabilities (Id int NOT NULL PRIMARY KEY, Name nvarchar(100) NOT NULL)",
                "CREATE TABLE tblParams (ParamID int IDENTITY(1,1) PRIMARY KEY, Product int NOT NULL, Param nvarchar(100) NOT NULL, Description nvarchar(255), FlushInterval int, DefaultInterval int, Log bit, DefaultLog bit, ParamType int, AccessLevel int)");
        }

        /// <summary>
        /// Rebuilds the views that read the product and parameter tables under the names other
        /// queries use. Cols is read by LoadParameters as interval, default interval, log, default log.
        /// </summary>
        private void RunMaintenanceScript(SqlCeCommand cmd)
        {
            // Each DROP comes before its CREATE, so every view must already exist. A failing DROP
            // throws, and the views after it are left as they were. Params exposes Product twice,
            // as BaseProductType and as ProductID.
            ExecuteStatements(cmd,
                "DROP VIEW Products",
                "CREATE VIEW Products AS SELECT Id AS ProductID, Name AS Description FROM LaserCapabilities",
                "DROP VIEW Cols",
                "CREATE VIEW Cols AS SELECT ParamID AS ColID, Param, Description, FlushInterval AS DefaultInterval, DefaultInterval AS CustomInterval, ParamType AS DataType, Log AS DefaultLog, DefaultLog AS ToLog, Product AS ProdID, AccessLevel FROM tblParams",
                "DROP VIEW Parameters",
                "CREATE VIEW Parameters AS SELECT ParamID AS parameterID, Product AS productID FROM tblParams",
                "DROP VIEW ParamNames",
                "CREATE VIEW ParamNames AS SELECT Param AS ParamName, Product FROM tblParams",
                "DROP VIEW Params",
                "CREATE VIEW Params AS SELECT ParamID, Product AS BaseProductType, Product AS ProductID, Param, Description, ParamType FROM tblParams");
        }

        private void CreateLatestDataTables(SqlCeCommand cmd)
        {
            ExecuteStatements(cmd,
                "CREATE TABLE " + LatestDataTableName + " (latestDataID int IDENTITY(1,1) PRIMARY KEY, systemID int NOT NULL, paramID int NOT NULL, firstTimeStamp datetime, lastTimeStamp datetime, count int, data real, dataTextID int, dataTextValid bit)",
                "CREATE TABLE DataTables (TableID int IDENTITY(1,1) PRIMARY KEY, ProductID int NOT NULL, InfoStringID int NOT NULL, ParamID int NOT NULL)",
                "CREATE TABLE dataTableCache (systemID int NOT NULL, paramID int NOT NULL, databaseName nvarchar(128))",
                "CREATE TABLE dataRows ([rows] int NOT NULL, [tableName] nvarchar(128) NOT NULL PRIMARY KEY)");
        }

        private void CreateLaserSyncTable(SqlCeCommand cmd)
        {
            // The key allows one sync timestamp per system and parameter, so a second insert of
            // the same pair is rejected.
            ExecuteStatements(cmd, "CREATE TABLE LaserSync ([TimeStamp] datetime NOT NULL, SystemID int NOT NULL, ParamID int NOT NULL, CONSTRAINT PK_LaserSync PRIMARY KEY (SystemID, ParamID))");
        }

        private void CreateAzureSyncTables(SqlCeCommand cmd)
        {
            ExecuteStatements(cmd, "CREATE TABLE azureSyncLog (systemID int NOT NULL, paramID int NOT NULL, syncedDateTime datetime NOT NULL, mostRecentValue real, mostRecentTextID int NOT NULL, CONSTRAINT PK_azureSyncLog PRIMARY KEY (systemID, paramID))");
            AddAzureDash(cmd);
            // These run only after AddAzureDash. They expose posted and contentLocation again
            // under the names Synced and Path.
            ExecuteStatements(cmd, "ALTER TABLE azureBlog ADD Synced AS (posted)", "ALTER TABLE azureBlog ADD Path AS (contentLocation)");
        }

        private void CreateDiscoveryTables(SqlCeCommand cmd)
        {
            // The address is stored as an int, so there is one row per IPv4 address. Because of
            // the defaults, an insert may give only IPv4Address and Timestamp.
            ExecuteStatements(cmd, "CREATE TABLE " + discoveriesTable + " (IPv4Address int NOT NULL PRIMARY KEY, CommsHostName nvarchar(255) DEFAULT '' NOT NULL, DiscoveryHostName nvarchar(255) DEFAULT '' NOT NULL, Timestamp datetime NOT NULL, ConnectionCount int DEFAULT 0 NOT NULL)");
            CreateUnreachableDownlinksTable(cmd);
        }

        private void CreateTimeChangesTable(SqlCeCommand cmd)
        {
            ExecuteStatements(cmd, "CREATE TABLE " + timeChangeTable + " (NewTime datetime NOT NULL)");
        }

        private void CreateMapSortTable(SqlCeCommand cmd)
        {
            ExecuteStatements(cmd, "CREATE TABLE MapSort (MapID int NOT NULL PRIMARY KEY, SortID nvarchar(100))");
        }

        private void CreateFuelStrategyResultsTable(SqlCeCommand cmd)
        {
            // There is one result per map and system pair. MinBoost is a tinyint, so it takes 0 to
            // 255 and a value such as 300 is rejected.
            ExecuteStatements(cmd, "CREATE TABLE FuelStrategyResults (MapID int NOT NULL, SystemID int NOT NULL, StringID int, StrategyID int, MinBoost tinyint, CONSTRAINT PK_FuelStrategyResults PRIMARY KEY (MapID, SystemID))");
        }

        /// <summary>
        /// Forgets the laser and cloud sync times of a system, so its data is synced again.
        /// </summary>
        private void DeleteSyncTimes(int systemID)
        {
            using (SqlCeCommand cmd = new SqlCeCommand())
            {
                // The single @systemID parameter serves both DELETEs, so both remove rows of the
                // same system. A system with no rows in either table changes nothing.
                cmd.Parameters.Add("@systemID", systemID);
                cmd.CommandText = "DELETE FROM LaserSync WHERE SystemID = @systemID";
                ExecuteNonQuery(cmd);
                cmd.CommandText = "DELETE FROM azureSyncLog WHERE systemID = @systemID";
                ExecuteNonQuery(cmd);
            }
        }

        /// <summary>
        /// GetSystem writes Systems only, so the systems readerInfo lacks are added to it.
        /// </summary>
        private void UpdateMissingLoggedData()
        {
            using (SqlCeCommand cmd = new SqlCeCommand())
            {
                // With Systems holding 1, 2 and 3 and readerInfo holding 2, rows 1 and 3 are
                // copied, and a second run copies nothing. Copied rows get only id, product and
                // serial; cpuSerial and the other columns stay NULL.
                cmd.CommandText = "INSERT INTO readerInfo (systemID, productID, serialNumber) SELECT SystemID, ProdID, SerialNumber FROM Systems WHERE SystemID NOT IN (SELECT systemID FROM readerInfo)";
                ExecuteNonQuery(cmd);
            }
        }

        /// <summary>
        /// Deletes blog posts that repeat an earlier post of the same system word for word.
        /// </summary>
        private void RemoveDuplicateComments()
        {
            using (SqlCeCommand cmd = new SqlCeCommand())
            {
                // A post goes when an earlier post of the same system matches all five compared
                // columns, so only the earliest copy stays: identical posts at t1 < t2 < t3 lose
                // t2 and t3. Copies with equal timestamps all stay. A NULL in any compared column
                // makes = false, so such posts never count as copies.
                cmd.CommandText = "DELETE FROM azureBlog WHERE EXISTS (SELECT 1 FROM azureBlog AS b WHERE b.systemID = azureBlog.systemID AND b.timestamp < azureBlog.timestamp AND b.username = azureBlog.username AND b.subject = azureBlog.subject AND b.replyID = azureBlog.replyID AND b.content = azureBlog.content AND b.contentLocation = azureBlog.contentLocation)";
                ExecuteNonQuery(cmd);
            }
        }
    }
}
