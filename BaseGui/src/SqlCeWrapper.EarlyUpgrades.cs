/*
 * Keeps typed settings (int, float and string) in the SQL CE database and moves its schema up one
 * version at a time from 1 to 12. Each StoreSetting overload first queries the current value by
 * name, then inserts when none is found, updates when the value differs, and writes nothing when
 * it is equal. The ReadSetting overloads return false and a fixed fallback value when a setting is
 * missing or null. Each UpgradeToVersionN method acts only when CheckSchemaVersion returns N-1, so
 * calling them in ascending order lifts a database through every missing step. Each step runs its
 * statements on one command bound to a transaction and stores the number N through StoreSetting
 * before committing.
 */
using System;
using System.Linq;
using System.Text;
using DraveLia;
using System.Data.SqlServerCe;


// Helper routines to read and write tables from the SQL CE database.  It has specific routines for reading
// and writing settings, and dealing with schema updates.

namespace BaseGui {
    public partial class SqlCeWrapper {

        #region StoreSetting

        /// <summary>
        /// Writes the setting through the caller's command so the write joins whatever transaction
        /// that command carries, as the upgrade methods need. The found value is unboxed with
        /// (int), so a stored value of another type, or DBNull, throws InvalidCastException instead
        /// of taking either branch.
        /// </summary>
        public void StoreSetting( SqlCeCommand cmd, string name, int data ) {
            cmd.CommandText = StringLookup.dgf(20047);
            cmd.Parameters.Clear();
            cmd.Parameters.Add( StringLookup.dgf(20410), name );
            // A null result means no row exists for this name, so the insert branch runs.
            object obj = ExecuteScalar( cmd );
            if ( obj == null ) {
                cmd.CommandText = StringLookup.dgf(20355);
                cmd.Parameters.Clear();
                cmd.Parameters.Add( StringLookup.dgf(20410), name );
                cmd.Parameters.Add( StringLookup.dgf(20472), data );
                ExecuteNonQuery( cmd );
            } else if ( (int)obj != data ) {
                cmd.CommandText = StringLookup.dgf(20418);
                cmd.Parameters.Clear();
                cmd.Parameters.Add( StringLookup.dgf(20472), data );
                cmd.Parameters.Add( StringLookup.dgf(20410), name );
                ExecuteNonQuery( cmd );
            }
        } 

        /// <summary>
        /// Wraps the command-taking float overload for callers that have no command of their own,
        /// then disposes the command it created.
        /// </summary>
        public void StoreSetting( string name, float data ) {
            SqlCeCommand cmd = new SqlCeCommand();
            StoreSetting( cmd, name, data );
            cmd.Dispose();
        }

        /// <summary>
        /// Follows the same find, then insert or update, pattern as the int overload, but with its
        /// own set of looked-up statements and parameter names.
        /// </summary>
        public void StoreSetting( SqlCeCommand cmd, string name, float data ) {
            cmd.CommandText = StringLookup.dgf(20286);
            cmd.Parameters.Clear();
            cmd.Parameters.Add( StringLookup.dgf(20331), name );
            object obj = ExecuteScalar( cmd );
            if ( obj == null ) {
                cmd.CommandText = StringLookup.dgf(20348);
                cmd.Parameters.Clear();
                cmd.Parameters.Add( StringLookup.dgf(20331), name );
                cmd.Parameters.Add( StringLookup.dgf(18603), data );
                ExecuteNonQuery( cmd );
            }
            else if ( (float)obj != data ) {
                cmd.CommandText = StringLookup.dgf(18623);
                cmd.Parameters.Clear();
                cmd.Parameters.Add( StringLookup.dgf(18603), data );
                cmd.Parameters.Add( StringLookup.dgf(20331), name );
                ExecuteNonQuery( cmd );
            }
            // Clearing the parameters leaves the caller's command ready for its next statement.
            cmd.Parameters.Clear();
        }

        /// <summary>
        /// Has no overload that takes a command, so string settings are always written on a new
        /// command with no transaction set here. The C# string comparison below compares contents,
        /// so rewriting the same text causes no update.
        /// </summary>
        public void StoreSetting( string name, string data ) {
            SqlCeCommand cmd = new SqlCeCommand();
            cmd.CommandText = StringLookup.dgf(18677);
            cmd.Parameters.Clear();
            cmd.Parameters.Add( StringLookup.dgf(18465), name );
            object obj = ExecuteScalar( cmd );
            if ( obj == null ) {
                cmd.CommandText = StringLookup.dgf(18474);
                cmd.Parameters.Clear();
                cmd.Parameters.Add( StringLookup.dgf(18465), name );
                cmd.Parameters.Add( StringLookup.dgf(18528), data );
                ExecuteNonQuery( cmd );
            } else if ( (string)obj != data ) {
                cmd.CommandText = StringLookup.dgf(18539);
                cmd.Parameters.Clear();
                cmd.Parameters.Add( StringLookup.dgf(18528), data );
                cmd.Parameters.Add( StringLookup.dgf(18465), name );
                ExecuteNonQuery( cmd );
            }
            cmd.Dispose();
        }

        /// <summary>
        /// Returns true and the stored int when a row with a non-null value exists. Otherwise it
        /// returns false and sets data to -1, so a stored -1 can be told apart only through the
        /// return value.
        /// </summary>
        public bool ReadSetting( string name, out int data ) {
            SqlCeCommand cmd = new SqlCeCommand();
            try {
                cmd.CommandText = StringLookup.dgf(18848);
                cmd.Parameters.Clear();
                cmd.Parameters.Add( StringLookup.dgf(18835), name );
                object obj = ExecuteScalarSafe( cmd );
                // The null check covers a missing row and the DBNull check covers a row whose
                // value is null. Without the second check, the cast below would throw.
                if ( obj == null || obj == DBNull.Value ) {
                    data = -1;
                    return false;
                }
                data = (int)obj;
                return true;
            } finally {
                cmd.Dispose();
            }
        }

        /// <summary>
        /// The fallback is float.NaN. Because NaN compares unequal to everything, callers must test
        /// the return value or use float.IsNaN rather than ==.
        /// </summary>
        public bool ReadSetting( string name, out float data ) {
            SqlCeCommand cmd = new SqlCeCommand();
            try {
                cmd.CommandText = StringLookup.dgf(18916);
                cmd.Parameters.Clear();
                cmd.Parameters.Add( StringLookup.dgf(18897), name );
                object obj = ExecuteScalarSafe( cmd );
                if ( obj == null || obj == DBNull.Value ) {
                    data = float.NaN;
                    return false;
                }
                data = (float)obj;
                return true;
            } finally {
                cmd.Dispose();
            }
        }

        /// <summary>
        /// Unlike the int and float readers, this one calls ExecuteScalar rather than
        /// ExecuteScalarSafe. The fallback value is the empty string.
        /// </summary>
        public bool ReadSetting( string name, out string data ) {
            SqlCeCommand cmd = new SqlCeCommand();
            try {
                cmd.CommandText = StringLookup.dgf(18906);
                cmd.Parameters.Clear();
                cmd.Parameters.Add( StringLookup.dgf(18710), name );
                object obj = ExecuteScalar( cmd );
                if (obj == null || obj == DBNull.Value) {
                    data = "";
                    return false;
                }
                data = (string)obj;
                return true;
            } finally {
                cmd.Dispose();
            }
        }

        #endregion


        #region Upgrade To Version 2

        /// <summary>
        /// Runs only on a version-1 database. The schema-version store, system tables, string-id
        /// conversion and map-sort table are all created inside one transaction, so an exception
        /// before Commit leaves the database at version 1 when the transaction is disposed.
        /// </summary>
        internal void UpgradeToVersion2() {
            if ( CheckSchemaVersion() == 1 ) {
                using ( SqlCeCommand cmd = connection.CreateCommand() )
                using ( SqlCeTransaction trans = connection.BeginTransaction() ) {
                    // SQL CE requires a command run on a connection with an open transaction to be
                    // enlisted in it, and every helper below reuses this command.
                    cmd.Transaction = trans;

                    if ( statusHandler != null )
                        statusHandler( StringLookup.dgf(18719) );

                    // StoreSchemaVersion runs first, ahead of the helpers that follow and the
                    // final StoreSetting.
                    StoreSchemaVersion( cmd );
                    CreateSystemTables( cmd );
                    MoveTextToStringIDs( cmd );
                    CreateMapSortTable( cmd );
                    // Records 2 under the looked-up setting name inside the same transaction, so
                    // the version number and the schema changes commit or roll back together.
                    StoreSetting( cmd, StringLookup.dgf(18773), 2 );
                    trans.Commit();
                }
            }
        } // UpgradeToVersion2

        #endregion


        #region Upgrade To Version 3

        /// <summary>
        /// Moves version 2 to 3 by adding the fuel-strategy results table, then running the shared
        /// maintenance script. Both run before the new number is stored.
        /// </summary>
        internal void UpgradeToVersion3() {
            if ( CheckSchemaVersion() == 2 ) {
                using ( SqlCeCommand cmd = connection.CreateCommand() )
                using ( SqlCeTransaction trans = connection.BeginTransaction() ) {
                    cmd.Transaction = trans;

                    if ( statusHandler != null )
                        statusHandler( StringLookup.dgf(18779) );

                    CreateFuelStrategyResultsTable( cmd );
                    RunMaintenanceScript( cmd );
                    StoreSetting( cmd, StringLookup.dgf(19089), 3 );
                    trans.Commit();
                }
            }
        } // UpgradeToVersion3

        #endregion


        #region Upgrade To Version 4

        /// <summary>
        /// Moves version 3 to 4. Three looked-up statements run, then the parameter tables are
        /// created and the maintenance script runs, all in one transaction.
        /// </summary>
        internal void UpgradeToVersion4() {
            if ( CheckSchemaVersion() == 3 ) {
                using ( SqlCeCommand cmd = connection.CreateCommand() )
                using ( SqlCeTransaction trans = connection.BeginTransaction() ) {
                    cmd.Transaction = trans;

                    if ( statusHandler != null )
                        statusHandler( StringLookup.dgf(19175) );

                    // These three statements run in the order given, before CreateParamTables, which
                    // may depend on the changes they make.
                    cmd.CommandText = StringLookup.dgf(19165);
                    ExecuteNonQuery( cmd );

                    cmd.CommandText = StringLookup.dgf(18985);
                    ExecuteNonQuery( cmd );

                    cmd.CommandText = StringLookup.dgf(18950);
                    ExecuteNonQuery( cmd );

                    CreateParamTables( cmd );
                    RunMaintenanceScript( cmd );
                    StoreSetting( cmd, StringLookup.dgf(18968), 4 );
                    trans.Commit();
                }
            }
        } // UpgradeToVersion4

        #endregion


        #region Upgrade To Version 5

        /// <summary>
        /// Moves version 4 to 5 by rewriting rows whose trimmed serial number or remapped product
        /// differs from the stored one.
        /// </summary>
        internal void UpgradeToVersion5() {
            if ( CheckSchemaVersion() == 4 ) {
                using ( SqlCeCommand cmd = connection.CreateCommand() )
                using ( SqlCeTransaction trans = connection.BeginTransaction() ) {
                    cmd.Transaction = trans;
                    if ( statusHandler != null )
                        statusHandler( StringLookup.dgf(19054) );

                    // The result set is read by ordinal: column 0 is the row id, column 1 the
                    // product number and column 2 the serial number. The update below depends on
                    // that order.
                    cmd.CommandText = StringLookup.dgf(19364);
                    using ( SqlCeResultSet srs = ExecuteReader( cmd ) ) {
                        while ( srs.Read() ) {
                            String serial = srs.GetString( 2 );
                            serial = TrimSerialNumber( serial );
                            Products product = (Products)srs.GetInt32( 1 );
                            // Records of product Zenredor355_7 are moved to Zenredor355_14.
                            if ( product == Products.Avia355_7 )
                                product = Products.Avia355_14;
                            // The check compares against the raw column values, so only rows that
                            // actually change are updated. For example, a row whose serial
                            // TrimSerialNumber leaves alone and whose product is not Avia355_7 is
                            // skipped.
                            if ( serial != srs.GetString( 2 ) || (int)product != srs.GetInt32( 1 ) ) {
                                // The command text is replaced while srs is still being read. The
                                // result set was already produced by ExecuteReader, so reusing the
                                // command for the update does not restart the loop.
                                cmd.CommandText = StringLookup.dgf(19338);
                                cmd.Parameters.Clear();
                                cmd.Parameters.Add( StringLookup.dgf(19395), (int)product );
                                cmd.Parameters.Add( StringLookup.dgf(19414), serial );
                                cmd.Parameters.Add( StringLookup.dgf(19422), srs.GetInt32( 0 ) );
                                ExecuteNonQuery( cmd );
                            }
                        }
                        srs.Close();
                    }

                    StoreSetting( cmd, StringLookup.dgf(19232), 5 );
                    trans.Commit();
                }
            }
        } // UpgradeToVersion5

        #endregion


        #region Upgrade To Version 6

        /// <summary>
        /// Moves version 5 to 6 by running four looked-up statements in order and then storing 6,
        /// all in one transaction.
        /// </summary>
        internal void UpgradeToVersion6() {
            if ( CheckSchemaVersion() == 5 ) {
                using ( SqlCeCommand cmd = connection.CreateCommand() )
                using ( SqlCeTransaction trans = connection.BeginTransaction() ) {
                    cmd.Transaction = trans;
                    if ( statusHandler != null )
                        statusHandler( StringLookup.dgf(19254) );

                    cmd.CommandText = StringLookup.dgf(19308);
                    ExecuteNonQuery( cmd );

                    cmd.CommandText = StringLookup.dgf(19287);
                    ExecuteNonQuery( cmd );

                    cmd.CommandText = StringLookup.dgf(29885);
                    ExecuteNonQuery( cmd );

                    cmd.CommandText = StringLookup.dgf(29854);
                    ExecuteNonQuery( cmd );

                    StoreSetting( cmd, StringLookup.dgf(29889), 6 );
                    trans.Commit();
                }
            }
        } // UpgradeToVersion6

        #endregion


        #region Upgrade To Version 7

        /// <summary>
        /// Moves version 6 to 7 in two separate transactions. The first runs a probe query. If the
        /// probe succeeds, 7 is stored and committed at once.
        /// </summary>
        internal void UpgradeToVersion7() {
            if ( CheckSchemaVersion() == 6 ) {
                using ( SqlCeCommand cmd = connection.CreateCommand() )
                using ( SqlCeTransaction trans = connection.BeginTransaction() ) {
                    cmd.Transaction = trans;
                    cmd.CommandText = StringLookup.dgf(29911);
                    try {
                        ExecuteScalar( cmd );
                        StoreSetting( cmd, StringLookup.dgf(29736), 7 );
                        trans.Commit();
                    } catch ( SqlCeException ) {
                    }
                }
            }

            // The migration runs only if CheckSchemaVersion still returns 6 after the probe.
            if ( CheckSchemaVersion() == 6 ) {
                using ( SqlCeCommand cmd = connection.CreateCommand() )
                using ( SqlCeTransaction trans = connection.BeginTransaction() ) {
                    cmd.Transaction = trans;
                    if ( statusHandler != null )
                        statusHandler( StringLookup.dgf(29758) );

                    // CreateLatestDataTables runs before the old data tables are dropped and the
                    // measurements are copied into the new layout through WriteData.
                    CreateLatestDataTables( cmd );

                    // ExecuteOnDataTable is called once for each id the query returns, before any
                    // measurement rows are copied.
                    cmd.CommandText = StringLookup.dgf(29812);
                    using ( SqlCeResultSet srs = ExecuteReader( cmd ) ) {
                        while ( srs.Read() )
                            ExecuteOnDataTable( cmd, srs.GetInt32( 0 ) );
                        srs.Close();
                    }

                    // Two result sets are walked together as a merge join. Rows pair up correctly
                    // only if both queries return rows in ascending record-id order (records
                    // column 0, values column 1).
                    cmd.CommandText = StringLookup.dgf(30119);
                    using ( SqlCeResultSet records = ExecuteReader( cmd ) ) {
                        cmd.CommandText = StringLookup.dgf(30186);
                        using ( SqlCeResultSet values = ExecuteReader( cmd ) ) {
                            // If the records query returns no rows, no values are read and nothing
                            // is copied.
                            if ( records.Read() ) {
                                int recordId = records.GetInt32( 0 );
                                while ( values.Read() ) {
                                    int valueRecordId = values.GetInt32( 1 );
                                    // Advances records until its id reaches the value's record id.
                                    // For example, with record ids 1, 3, 4 and value record ids 1,
                                    // 1, 3, 5: both values for 1 match, 3 moves records to 3, and
                                    // 5 moves records to 4, where records run out. The value for 5
                                    // is then skipped because 4 is not 5.
                                    while ( recordId < valueRecordId && records.Read() )
                                        recordId = records.GetInt32( 0 );
                                    if ( recordId == valueRecordId ) {
                                        int channel = records.GetInt32( 1 );
                                        int param = values.GetInt32( 2 );
                                        DateTime time = records.GetDateTime( 2 );
                                        double number;
                                        bool hasNumber;
                                        // A null number column is passed as NaN with hasNumber
                                        // false, so WriteData can tell a missing number from a
                                        // stored one.
                                        if ( values.IsDBNull( 3 ) ) {
                                            number = double.NaN;
                                            hasNumber = false;
                                        } else {
                                            number = values.GetDouble( 3 );
                                            hasNumber = true;
                                        }
                                        string text;
                                        bool hasText;
                                        if ( values.IsDBNull( 4 ) ) {
                                            text = "";
                                            hasText = false;
                                        } else {
                                            // Column 4 holds a string id, not text, so GetString
                                            // resolves it to the text that is copied.
                                            text = GetString( values.GetInt32( 4 ) );
                                            hasText = true;
                                        }
                                        // The double is narrowed to float here, so values beyond
                                        // float precision are rounded during the copy.
                                        WriteData( channel, param, time, (float)number, hasNumber, text, hasText );
                                    }
                                }
                            }
                            values.Close();
                        }
                        records.Close();
                    }

                    // These two statements run only after every measurement has been copied into
                    // the new tables, so the copy still reads the old data.
                    cmd.CommandText = StringLookup.dgf(29968);
                    ExecuteNonQuery( cmd );

                    cmd.CommandText = StringLookup.dgf(30060);
                    ExecuteNonQuery( cmd );

                    StoreSetting( cmd, StringLookup.dgf(29736), 7 );
                    trans.Commit();
                }
            }
        } // UpgradeToVersion7

        #endregion


        #region Upgrade To Version 8

        /// <summary>
        /// Moves version 7 to 8. The first statement goes through ExecuteNonQuerySafe and the next
        /// two through ExecuteNonQuery, all before 8 is stored.
        /// </summary>
        internal void UpgradeToVersion8() {
            if ( CheckSchemaVersion() == 7 ) {
                using ( SqlCeCommand cmd = connection.CreateCommand() )
                using ( SqlCeTransaction trans = connection.BeginTransaction() ) {
                    cmd.Transaction = trans;
                    if ( statusHandler != null )
                        statusHandler( StringLookup.dgf(30076) );

                    cmd.CommandText = StringLookup.dgf(30378);
                    ExecuteNonQuerySafe( cmd );

                    cmd.CommandText = StringLookup.dgf(30366);
                    ExecuteNonQuery( cmd );

                    cmd.CommandText = StringLookup.dgf(30459);
                    ExecuteNonQuery( cmd );

                    StoreSetting( cmd, StringLookup.dgf(30265), 8 );
                    trans.Commit();
                }
            }
        } // UpgradeToVersion8

        #endregion


        #region Upgrade To Version 9

        /// <summary>
        /// Moves version 8 to 9 with the same three-statement pattern as version 8, again calling
        /// ExecuteNonQuerySafe for the first statement only.
        /// </summary>
        internal void UpgradeToVersion9() {
            if ( CheckSchemaVersion() == 8 ) {
                using ( SqlCeCommand cmd = connection.CreateCommand() )
                using ( SqlCeTransaction trans = connection.BeginTransaction() ) {
                    cmd.Transaction = trans;
                    if ( statusHandler != null )
                        statusHandler( StringLookup.dgf(30223) );

                    cmd.CommandText = StringLookup.dgf(30277);
                    ExecuteNonQuerySafe( cmd );

                    cmd.CommandText = StringLookup.dgf(30634);
                    ExecuteNonQuery( cmd );

                    cmd.CommandText = StringLookup.dgf(30612);
                    ExecuteNonQuery( cmd );

                    StoreSetting( cmd, StringLookup.dgf(30667), 9 );
                    trans.Commit();
                }
            }
        } // UpgradeToVersion9

        #endregion


        #region Upgrade To Version 10

        /// <summary>
        /// Moves version 9 to 10 by running one statement, assembled from a looked-up prefix and
        /// suffix, on each data table found by two queries.
        /// </summary>
        internal void UpgradeToVersion10() {
            if ( CheckSchemaVersion() == 9 ) {
                using ( SqlCeCommand cmd = connection.CreateCommand() )
                using ( SqlCeTransaction trans = connection.BeginTransaction() ) {
                    cmd.Transaction = trans;
                    if ( statusHandler != null )
                        statusHandler( StringLookup.dgf(30681) );

                    cmd.CommandText = StringLookup.dgf(30480);
                    using ( SqlCeResultSet srs = ExecuteReader( cmd ) ) {
                        while ( srs.Read() ) {
                            // Each table name comes from DataTableName applied to the integer id
                            // in column 0. It is placed between the two looked-up fragments
                            // because a table name cannot be passed as a parameter.
                            cmd.CommandText = StringLookup.dgf(30581) + DataTableName( srs.GetInt32( 0 ) ) + StringLookup.dgf(30586);
                            ExecuteNonQuery( cmd );
                        }
                        srs.Close();
                    }

                    cmd.CommandText = StringLookup.dgf(30559);
                    using ( SqlCeResultSet srs = ExecuteReader( cmd ) ) {
                        while ( srs.Read() ) {
                            // The second query returns pairs of ids, so the two-argument
                            // DataTableName overload names these tables.
                            cmd.CommandText = StringLookup.dgf(30581) + DataTableName( srs.GetInt32( 0 ), srs.GetInt32( 1 ) ) + StringLookup.dgf(30586);
                            ExecuteNonQuery( cmd );
                        }
                        srs.Close();
                    }

                    // Runs through ExecuteNonQuerySafe after all per-table statements have
                    // finished.
                    cmd.CommandText = StringLookup.dgf(28800);
                    ExecuteNonQuerySafe( cmd );

                    StoreSetting( cmd, StringLookup.dgf(28915), 10 );
                    trans.Commit();
                }
            }
        } // UpgradeToVersion10

        #endregion


        #region Upgrade To Version 11

        /// <summary>
        /// Moves version 10 to 11 with a single looked-up statement, then stores 11 in the same
        /// transaction.
        /// </summary>
        internal void UpgradeToVersion11() {
            if ( CheckSchemaVersion() == 10 ) {
                using ( SqlCeCommand cmd = connection.CreateCommand() )
                using ( SqlCeTransaction trans = connection.BeginTransaction() ) {
                    cmd.Transaction = trans;
                    if ( statusHandler != null )
                        statusHandler( StringLookup.dgf(28865) );

                    cmd.CommandText = StringLookup.dgf(28729);
                    ExecuteNonQuery( cmd );

                    StoreSetting( cmd, StringLookup.dgf(28771), 11 );
                    trans.Commit();
                }
            }
        } // UpgradeToVersion11

        #endregion


        #region Upgrade To Version 12

        /// <summary>
        /// Unlike version 7, the probe and the migration share one transaction, which is opened
        /// before any version check. Commit runs at the end whether or not either block did any
        /// work.
        /// </summary>
        internal void UpgradeToVersion12() {
            using ( SqlCeCommand cmd = connection.CreateCommand() )
            using ( SqlCeTransaction trans = connection.BeginTransaction() ) {
                cmd.Transaction = trans;

                // If the probe query succeeds, 12 is stored in the still-open transaction. A
                // SqlCeException from the probe is swallowed, and the transaction stays open for
                // the block below.
                if ( CheckSchemaVersion() == 11 ) {
                    cmd.CommandText = StringLookup.dgf(28785);
                    try {
                        ExecuteScalar( cmd );
                        StoreSetting( cmd, StringLookup.dgf(28764), 12 );
                    } catch ( SqlCeException ) {
                    }
                }

                // The migration runs only when CheckSchemaVersion still returns 11 after the
                // probe.
                if ( CheckSchemaVersion() == 11 ) {
                    if ( statusHandler != null )
                        statusHandler( StringLookup.dgf(29090) );

                    cmd.CommandText = StringLookup.dgf(29082);
                    ExecuteNonQuerySafe( cmd );

                    cmd.CommandText = StringLookup.dgf(29133);
                    ExecuteNonQuery( cmd );

                    cmd.CommandText = StringLookup.dgf(28969);
                    ExecuteNonQuery( cmd );

                    StoreSetting( cmd, StringLookup.dgf(28764), 12 );
                }
                // This one commit covers the probe's stored version, the migration statements, or
                // neither, depending on which blocks ran.
                trans.Commit();
            }
        } // UpgradeToVersion12

        #endregion

    }
}
