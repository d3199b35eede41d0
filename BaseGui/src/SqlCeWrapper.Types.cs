/*
 * Defines the enums, row and cache types, and lookup dictionaries that the rest of SqlCeWrapper
 * works with, plus a routine that moves a system's stored data onto another product. ConvertSystem
 * reads the old system's serial number and creates a new System row with it. It then remaps each
 * LatestData row's ParamID by parameter name to the new product's parameter, moves every DataSet
 * to the new system, and finally deletes the old system or, when no new one was made, changes its
 * product in place. TableExists and RowExists answer schema questions from INFORMATION_SCHEMA. All
 * SQL goes through the ExecuteScalar, ExecuteReader and ExecuteNonQuery wrappers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlServerCe;
using System.Data.Common;
using System.Windows.Forms;
using System.Data;
using System.Threading;
using System.Runtime.InteropServices;
using Ionic.Zip;

namespace BaseGui
{
    public partial class SqlCeWrapper
    {
        private Dictionary<int, string> idToName = new Dictionary<int, string>();
        private Dictionary<string, int> idByName = new Dictionary<string, int>();
        private Dictionary<string, int> rowCountsByTable = new Dictionary<string, int>();
        private Dictionary<string, int> deletedRowCounts = new Dictionary<string, int>();

        /// <summary>
        /// Eprom is derived from EpromMaps rather than written out: EpromMaps.Null is 0, so Eprom
        /// is 1, and renumbering EpromMaps.Null would shift it.
        /// </summary>
        public enum ParamType
        {
            Normal = 0,
            Eprom = (int)EpromMaps.Null + 1,
        }

        /// <summary>
        /// ComVisible(false) keeps this enum out of the COM type library. The integer values are
        /// sent to the database as ProductID (see ConvertSystem), so existing members must keep
        /// their numbers.
        /// </summary>
        [ComVisible(false)]
        public enum Products
        {
            Null = 0,
            VerdiDuo = 1,
            VerdiUno = 2,
            Avia266 = 3,
            Avia355_14 = 4,
            Mopa355 = 5,
            Mopa532 = 6,
            Avia532 = 7,
            VitesseDuo = 8,
            VitesseUno = 9,
            Avia355_10 = 10,
            Avia355_7 = 11,
            Avia355_X = Avia355_7 + 1,   // 12
            ChameleonUltra = 13,
            VerdiV18 = 14,
            Mopa266 = 15,
            Avia355_5 = 16,
            Talisker = 17,
            Ptarmigan = 18,
            MambaIR = 19,
            Mamba532 = 20,
            Harmonics = 21,
            Paladin = 22,
            View = 23,
            Daytona355 = 24,
            PowerMeterOnly = 25,
            ChameleonXR = 26,
            DaytonaSeed = 27,
            DaytonaHead = 28,
            DaytonaFiber1 = 29,
            DaytonaFiber2 = 30,
            DaytonaHeadless = 31,
            Daytona532 = 32,
            DaytonaIR = 33,
            QualeZa = 34,
            PaladinCompact145 = 35,
            Daytona266 = 36,
            AviaNX355_40 = 37,
            AviaNX355_20 = 38,
            AviaNX355_10 = 39,
            Monaco = 40,
            AviaNX532_65 = 41,
            AviaNX532_36 = 42,
            AviaNX266_10 = 43,
            AviaNX1064_100 = 44,
            AviaNX1064_50 = 45,
            HyperNX = 46,
            Highlight = 47,
            Highlight_FL = 48,
            Highlight_D = 49,
            Highlight_FAP = 50,
            AviaLX355 = 51,
            AviaNX355_25 = 52,
            Monaco_LPS = 53,
            Monaco_Seed = 54,
            OBIS_532 = 55,
            MonacoHX = 56,
            MonacoHX_LPS = 57,
            MonacoHX_Seed = 58,
            AviaNX355_55 = 59,
            AviaNX355_30 = 60,
            AviaNX532_85 = 61,
            AviaNX532_45 = 62,
            C18 = 63,
            MonacoHE = 64,
            MonacoHE_LPS = 65,
            MonacoHE_Seed = 66,
            Capone = 67,
            FendazaNextLaserSystem = 68,
            G18 = 69,
            GenesisCX = 70,
            AviaLX532 = 71,
            C18Prime = 72,
            RapidLX = 73,
            MonacoLM = 74,
            MonacoLM_LPS = 75,
            MonacoLM_Seed = 76,
            Avia355 = 77,
            Spartan = 78,
            /// <summary>
            /// Null (0), none (79) and Unknown (80) are three distinct values, so a test against
            /// one of them does not match the others.
            /// </summary>
            none = 79,
            Unknown = 80,
            PaladinCompact = 81,
            Ptarmigan1064 = 82,
            PT_GROUSE = 83,
            PROSENSE_MX2_3G = 84,
            PROSENSE_MX2_RADIO = 85,
        }

        /// <summary>
        /// Null (0) and None (14) are distinct values, and only Null feeds the ParamType.Eprom
        /// calculation.
        /// </summary>
        [ComVisible(false)]
        public enum EpromMaps
        {
            Null = 0,
            AviaX = 1,
            Avia14 = 2,
            Mopa = 3,
            Mopa_v2_7941 = 4,
            Mopa_v2_83 = 5,
            Verdi = 6,
            Verdi_v10_00 = 7,
            Verdi_v10_20 = 8,
            Avia14_v7_573 = 9,
            Avia14_v7_645 = 10,
            Verdi_7_1T = 11,
            Mopa_v3_228 = 12,
            Dynamic = 13,
            None = 14,
        }

        public delegate void StatusUpdateDelegate(string status);

        public bool backupWhenUpgrading = true;

        private int maxCacheSize = 100;

        #region Database table handling

        private Dictionary<Products, Dictionary<string, LogData>> logsByProduct = new Dictionary<Products, Dictionary<string, LogData>>();
        private Dictionary<int, LogData> logDataById = new Dictionary<int, LogData>();        // Lookup the LogData associated with each LogID
        private Dictionary<Products, string> productDescriptions = new Dictionary<Products, string>();

        // The latest data for each parameter
        private Dictionary<int, Dictionary<int, LatestData>> latestDataBySystem = new Dictionary<int, Dictionary<int, LatestData>>();             // Key: System ID, Value: Dictionary<Param ID, LatestData>

        /// <summary>
        /// Holds one LatestData row's values per system and parameter, stored under the system ID
        /// and then the parameter ID in latestDataBySystem. The three ID fields start at -1 instead
        /// of the int default of 0.
        /// </summary>
        public class LatestData
        {
            public int latestDataID = -1;
            public int systemID = -1;
            public int paramID = -1;
            public DateTime firstTimeStamp;
            public DateTime lastTimeStamp;
            public int count;
            public bool dataValid;
            public float data;
            public int dataTextID = -1;
            public bool textValid;
            public bool dirty;
        }

        /// <summary>
        /// Starts at construction time in local time, not UTC.
        /// </summary>
        private DateTime lastFlushTime = DateTime.Now;
        #endregion

        #region Constructer, destructor

        public SqlCeWrapper()
        {
        }

        static SqlCeWrapper()
        {
        }

        #endregion

        #region Database Conversion

        /// <summary>
        /// This converts a "Production" system's data set into a new product type 
        /// </summary>
        /// <param name="oldSystemID">The system ID to convert</param>
        /// <param name="newProduct">The new product</param>
        public void ConvertSystem(int oldSystemID, Products newProduct)
        {
            // One command object serves every statement below, so each reuse clears Parameters
            // first; otherwise a leftover named parameter would be sent with the next statement.
            using (SqlCeCommand cnv = connection.CreateCommand())
            {
                #region Get the Serial Number of the old system
                cnv.CommandText = "SELECT SerialNum FROM System WHERE SystemID = @SystemID";
                cnv.Parameters.Clear();
                cnv.Parameters.Add("@SystemID", oldSystemID);
                object res = ExecuteScalar(cnv);
                // When the old system ID has no row, ExecuteScalar returns null and the method
                // returns without changing anything.
                if (res != null)
                {
                    string oldSerialNumber = (string)res;
                    #endregion

                    // 1) Create system entry
                    #region Create new system
                    cnv.CommandText = conv_CreateSystem;
                    cnv.Parameters.Clear();
                    cnv.Parameters.Add("@ProductID", (int)newProduct);
                    // The new system takes the old system's serial number as its user serial
                    // number.
                    cnv.Parameters.Add("@UserSN", oldSerialNumber);

                    // 2) Convert all system data sets
                    res = ExecuteScalar(cnv);

                    int newSystemID = -1;

                    // A null result from the create statement means no new system ID came back,
                    // and the old system is converted in place. For example, oldSystemID 5 with a
                    // null result gives newSystemID 5, so the old system's row is kept and only
                    // its product ID is rewritten at the end.
                    if (res != null)
                    {
                        #endregion

                        // The cast needs the scalar to be a boxed Int32; any other numeric type
                        // throws InvalidCastException.
                        newSystemID = (int)res;
                    }
                    else
                    {
                        newSystemID = oldSystemID;
                    }

                    // Column 0 of each DataSet row is read below as its DataSetID.
                    cnv.CommandText = "SELECT * FROM DataSet WHERE SystemID = @SystemID";
                    cnv.Parameters.Clear();
                    cnv.Parameters.Add("@SystemID", oldSystemID);

                    using (SqlCeResultSet oldDataSetResultSet = ExecuteReader(cnv))
                    {
                        #region Create data sets in new system
                        while (oldDataSetResultSet.Read())
                        {
                            // The ID is kept in a local because cnv is reassigned for the nested
                            // queries before this data set is relinked.
                            int oldDataSetIndex = oldDataSetResultSet.GetInt32(0);

                            cnv.CommandText = "SELECT * FROM LatestData WHERE DataSetID = @DataSetID";
                            cnv.Parameters.Clear();
                            cnv.Parameters.Add("@DataSetID", oldDataSetIndex);

                            using (SqlCeResultSet oldLatestDataResultSet = ExecuteReader(cnv))
                            {
                                while (oldLatestDataResultSet.Read())
                                {
                                    // 3) Get the name of parameter from the old ParamID
                                    cnv.CommandText = "SELECT ParamName FROM Param WHERE ParamID = @ParamID";
                                    cnv.Parameters.Clear();
                                    // LatestData column 1 is used as the ParamID and column 0
                                    // (read below) as the LatestDataID.
                                    cnv.Parameters.Add("@ParamID", oldLatestDataResultSet.GetInt32(1));

                                    res = ExecuteScalar(cnv);

                                    // A ParamID with no Param row is skipped, and its LatestData
                                    // row keeps the old ID.
                                    if (res != null)
                                    {
                                        string oldParamName = (string)res;

                                        // 4) Get the new product's equivalent for the new ParamID

                                        cnv.CommandText = "SELECT Param.ParamID, Param.ParamName FROM ProductsToParams INNER JOIN Param ON ProductsToParams.ParamID = Param.ParamID WHERE ProductsToParams.ProductID = @ProductID and Param.ParamName = @ParamName";
                                        cnv.Parameters.Clear();
                                        cnv.Parameters.Add("@ProductID", (int)newProduct);
                                        cnv.Parameters.Add("@ParamName", oldParamName);

                                        // Only the first matching row is used; any further rows
                                        // the join returns for the same name are ignored.
                                        using (SqlCeResultSet newParamNameResultSet = ExecuteReader(cnv))
                                        {
                                            // Reading column 1 relies on the query returning
                                            // ParamName after ParamID, as the query selects both.
                                            // When no row matches, Read() is false
                                            // and the LatestData row keeps its old ParamID.
                                            if (newParamNameResultSet.Read() && newParamNameResultSet.GetString(1) == oldParamName)
                                            {
                                                // 5) If Found, convert.
                                                cnv.CommandText = "UPDATE LatestData SET ParamID = @ParamID WHERE LatestDataID = @LatestDataID";
                                                cnv.Parameters.Clear();
                                                // The new product's ParamID comes from column 0 of
                                                // the join result.
                                                cnv.Parameters.Add("@ParamID", newParamNameResultSet.GetInt32(0));
                                                cnv.Parameters.Add("@LatestDataID", oldLatestDataResultSet.GetInt32(0));

                                                ExecuteNonQuery(cnv);

                                            }
                                            newParamNameResultSet.Close();
                                        }
                                    }
                                } // While not end of file for latest data
                                oldLatestDataResultSet.Close();
                            } // using

                            #region Link old DataSet to the new system

                            // Each data set is moved to the new system after its LatestData rows
                            // are processed, including rows whose parameter had no match in the
                            // new product.
                            cnv.CommandText = "UPDATE DataSet SET SystemID = @SystemID WHERE DataSetID = @DataSetID";
                            cnv.Parameters.Clear();
                            cnv.Parameters.Add("@SystemID", newSystemID);
                            cnv.Parameters.Add("@DataSetID", oldDataSetIndex);

                            ExecuteNonQuery(cnv);

                            #endregion

                        } // While not end of file for data set
                        oldDataSetResultSet.Close();
                        #endregion
                    } // using

                    #region Delete Old System
                    // The old system is deleted only after the loop above has moved all of its
                    // DataSets, so none of them still refer to it.
                    if (oldSystemID != newSystemID)
                    {
                        cnv.CommandText = "DELETE FROM System WHERE SystemID = @SystemID";
                        cnv.Parameters.Clear();
                    }
                    else // newSystem ID is the same as the old system ID - Just update the system product ID
                    {
                        cnv.CommandText = "UPDATE System SET ID = @ProductID WHERE SystemID = @SystemID";
                        cnv.Parameters.Clear();
                        cnv.Parameters.Add("@ProductID", (int)newProduct);
                        cnv.Parameters.Add("@SystemID", newSystemID);
                        ExecuteNonQuery(cnv);
                        // Returning here skips the delete below, so an in-place conversion keeps
                        // the system row.
                        return;
                    }
                    #endregion
                    // The delete statement's parameter is added only here, after the branch,
                    // because the branch above clears Parameters without adding it.
                    cnv.Parameters.Add("@SystemID", oldSystemID);
                    ExecuteNonQuery(cnv);
                } // Serial Number found 
            } // using
        }

        #endregion

        #region Unprotected Wrapper Methods

        /// <summary>
        /// ExecuteScalar returns the first column of the first row, or null when no row matches, so
        /// any matching row makes this true. A null name is sent as DBNull, which matches no table
        /// name.
        /// </summary>
        private bool TableExists(string name)
        {
            SqlCeCommand cnv = new SqlCeCommand();
            cnv.CommandText = "SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = @TableName";
            cnv.Parameters.Add("@TableName", System.Data.SqlDbType.NVarChar, 128).Value = (object)name ?? DBNull.Value;
            return ExecuteScalar(cnv) != null;
        }

        /// <summary>
        /// Checks INFORMATION_SCHEMA.COLUMNS for a column named columnName in table tableName,
        /// returning true if at least one row matches.
        /// </summary>
        private bool RowExists(string tableName, string columnName)
        {
            using (SqlCeCommand cnv = connection.CreateCommand())
            {
                cnv.CommandText = "SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = @TableName AND COLUMN_NAME = @ColumnName";
                cnv.Parameters.Add("@TableName", System.Data.SqlDbType.NVarChar, 128).Value = tableName;
                cnv.Parameters.Add("@ColumnName", System.Data.SqlDbType.NVarChar, 128).Value = columnName;
                object ret = ExecuteScalar(cnv);
                cnv.Dispose();
                return ret != null;
            }
        }
        #endregion

        private int nextId = 1;
        internal object syncRoot = new object();
        /// <summary>
        /// The mutex is named and created without initial ownership, so every process that opens
        /// "BaseGuiWriteMutex" shares the same operating-system mutex, and each caller must acquire
        /// it explicitly.
        /// </summary>
        private Mutex accessMutex = new Mutex(false, "BaseGuiWriteMutex");

        private class EpromEntry
        {
            public byte SlotFlags;
            public string SlotText = "";
            /// <summary>
            /// Mode starts as Persistent (1), not the enum default Ordinary (0) that a field
            /// without an initializer would get.
            /// </summary>
            public EntryKind Mode = EntryKind.Persistent;
        }

        internal enum EntryKind
        {
            Ordinary = 0,
            Persistent = 1,
            Standard = 2,
            AutoGen = 3,
            Diagnostic = 4,
        }

        private enum CompactState
        {
            Pending = 0,
            Active = 1,
            Completed = 2,
            Failed = 3,
            Locking = 4,
            Started = 5,
            Copied = 6,
        }

        #region Private Fields and Supporting Structures

        private class CacheEntry
        {
            public int FirstId;
            public int SecondId;
        }

        /// <summary>
        /// Maps a string key to a pair of integer IDs held in a CacheEntry.
        /// </summary>
        private Dictionary<string, CacheEntry> cacheEntries = new Dictionary<string, CacheEntry>();

        /// <summary>
        /// Starts empty, not null, so string operations on it do not throw before a path is
        /// assigned.
        /// </summary>
        private string currentPath = "";

        #endregion

    }
}
