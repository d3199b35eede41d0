/*
 * Brings a SQL Server Compact database forward one schema step at a time, from 12 through 24 and
 * then to the value held in schemaVersion. Each upgrade method reads CheckSchemaVersion, acts only
 * when the version equals its own predecessor, and writes the next SchemaVersion. Calling the
 * methods in ascending order therefore chains them, and a call made out of order or repeated does
 * nothing. Most steps share one command and one transaction on the shared connection, and they
 * report progress through statusHandler when it is set. The version 13 step commits once per
 * table, and the version 24 step leaves its work to NormalizeStoredValues. CountProductItems
 * separately sums Data row counts per product across the Columns table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Globalization;
using CommsLibrary;

namespace BaseGui
{
    public partial class SqlCeWrapper
    {
        /// <summary>
        /// Runs only at schema 12 and stores 13. For each column with a nonzero AutoType it walks
        /// that table's data rows. Where a date repeats, it copies the repeating row's float, or
        /// failing that its int, onto every row with that date and column. It then sets three fixed
        /// early dates to NULL.
        /// </summary>
        internal void UpgradeToVersion122()
        {
            int schema = CheckSchemaVersion();

            if (schema == 12)
            {
                // One command bound to one transaction is reused for every query and update below,
                // so all changes and the version write commit together at the end.
                SqlCeCommand cmdUpdate = connection.CreateCommand();
                SqlCeTransaction updateTransaction = connection.BeginTransaction();
                cmdUpdate.Transaction = updateTransaction;

                // Call a delegate if we have one - to inform user about slow update
                if (statusHandler != null)
                    statusHandler(" Updating database to Schema 14, please wait ..");

                // Field 0 (data_column_id) is what DataTableName turns into the data table name.
                // Field 1 (table_id) keys the inner lookup of column_ids.
                cmdUpdate.CommandText = "select data_column_id, table_id from columns where AutoType <> 0;";
                SqlCeResultSet rsCols = ExecuteReader(cmdUpdate);

                // loop through all Data tables that have date or {float, int} combo fields
                while (rsCols.Read())
                {
                    // Call a delegate if we have one - to inform user about slow update
                    if (statusHandler != null)
                        statusHandler(" Updating table " + rsCols.GetInt32(0).ToString());

                    // The parameter is named @ColumnId but is bound to the table_id read above.
                    cmdUpdate.CommandText = "select column_id from columns where table_id=@ColumnId";
                    cmdUpdate.Parameters.Clear();
                    cmdUpdate.Parameters.Add("@ColumnId", rsCols.GetInt32(1));

                    SqlCeResultSet rsDataCols = ExecuteReader(cmdUpdate);

                    while (rsDataCols.Read())
                    {
                        // The query text is built from lookup strings around the data table name.
                        // The loop below reads its rows as a date in field 0, a float in field 1
                        // and an int in field 2, for the column bound to @ColumnId.
                        cmdUpdate.CommandText = StringLookup.dgf(29192) + DataTableName(rsCols.GetInt32(0))
                            + StringLookup.dgf(29308);
                        cmdUpdate.Parameters.Clear();
                        cmdUpdate.Parameters.Add("@ColumnId", rsDataCols.GetInt32(0));

                        SqlCeResultSet rsDateCol = ExecuteReader(cmdUpdate);

                        // Seed for duplicate detection: if the first row is dated 1900-01-01, it
                        // already counts as a repeat.
                        DateTime prevvalue = new DateTime(1900, 1, 1);

                        // loop through all {date, float, int} tuples to find temporary offset values
                        while (rsDateCol.Read())
                        {
                            DateTime thisvalue = rsDateCol.GetDateTime(0);
                            // Only equal dates that arrive next to each other count as repeats,
                            // because prevvalue is replaced whenever the date changes. Example:
                            // for rows (d, 1.5) and (d, 2.5), the first sets prevvalue to d. The
                            // second matches, so FloatVal becomes 2.5 on every row dated d in that
                            // column.
                            if (thisvalue == prevvalue)
                            {
                                // Parameters are rebuilt for the update. Here @ColumnId is the
                                // column id from rsDataCols, not the table_id used by the query
                                // above.
                                cmdUpdate.Parameters.Clear();
                                cmdUpdate.Parameters.Add("@ColumnId", rsDataCols.GetInt32(0));
                                cmdUpdate.Parameters.Add("@value", thisvalue);

                                // A non-null float wins. The int is used only when the float field
                                // is NULL, and a row with both fields NULL changes nothing.
                                if (!rsDateCol.IsDBNull(1))
                                {
                                    cmdUpdate.CommandText = "update data" + DataTableName(rsCols.GetInt32(0))
                                        + " set FloatVal=@fltvalue where DateVal=@value and column_id=@ColumnId";
                                    cmdUpdate.Parameters.Add("@fltvalue", rsDateCol.GetFloat(1));
                                    ExecuteScalar(cmdUpdate);
                                }
                                else if (!rsDateCol.IsDBNull(2))
                                {
                                    cmdUpdate.CommandText = "update data" + DataTableName(rsCols.GetInt32(0))
                                        + " set IntVal=@intvalue where DateVal=@value and column_id=@ColumnId";
                                    cmdUpdate.Parameters.Add("@intvalue", rsDateCol.GetInt32(2));
                                    ExecuteScalar(cmdUpdate);
                                }
                            }
                            else
                            {
                                prevvalue = thisvalue;
                            }

                        }
                        // Each per-column reader is closed before the next column's query is
                        // issued on the same command.
                        rsDateCol.Close();
                        rsDateCol.Dispose();
                    }
                    rsDataCols.Close();
                    rsDataCols.Dispose();

                    // delete the Data offsets in the datetable
                    cmdUpdate.CommandText = "Update data" + DataTableName(rsCols.GetInt32(0)) + " set DateVal=NULL where DateVal=cast('1899-12-30 00:00:00.000' as datetime);";
                    ExecuteNonQuery(cmdUpdate);
                    cmdUpdate.CommandText = "Update data" + DataTableName(rsCols.GetInt32(0)) + " set DateVal=NULL where DateVal=cast('1899-12-31 00:00:00.000' as datetime);";
                    ExecuteNonQuery(cmdUpdate);
                    cmdUpdate.CommandText = "Update data" + DataTableName(rsCols.GetInt32(0)) + " set DateVal=NULL where DateVal=cast('1900-01-01 00:00:00.000' as datetime);";
                    ExecuteNonQuery(cmdUpdate);

                }
                rsCols.Close();
                rsCols.Dispose();

                // flag that we've done this task
                StoreSetting(cmdUpdate, "SchemaVersion", 13);

                // The version 13 write was given the transaction-bound command, so it lands in the
                // same commit as the data changes.
                updateTransaction.Commit();
                cmdUpdate.Dispose();
                updateTransaction.Dispose();
            }
        }

        /// <summary>
        /// Runs only at schema 13. It rebuilds each Time data table and each agent Time table using
        /// the machine's current UTC offset, then stores 14. Every table gets its own transaction,
        /// and SchemaVersion is written only after both loops finish.
        /// </summary>
        internal void UpgradeToVersion13()
        {
            int schema = CheckSchemaVersion();

            if (schema == 13)
            {
                // current offset from UTC, in days
                DateTime dt = DateTime.Now;
                // ts is UTC minus local time. Example: at UTC+2, ts is -2 hours and offsetdays is
                // about -0.0833; at UTC-5 it is about +0.2083. This single offset, taken now, is
                // applied to every table whatever dates its rows hold.
                TimeSpan ts = dt.ToUniversalTime() - dt;
                double offsetdays = ts.TotalDays;

                // Call a delegate if we have one - to inform user about slow update
                if (statusHandler != null)
                    statusHandler(" Updating database to Schema 14, please wait ..");

                // fix the Time columns first

                // get all the Time columns
                SqlCeCommand cmdUpdateSetting = connection.CreateCommand();
                // Selects Type 3 columns; distinct means a table with several such columns is
                // rebuilt only once.
                cmdUpdateSetting.CommandText = "select distinct table_id from columns where Type = 3;";
                SqlCeResultSet rsCols = ExecuteReader(cmdUpdateSetting);

                // for each table
                while (rsCols.Read())
                {
                    int colTableID = rsCols.GetInt32(0);

                    // Call a delegate if we have one - to inform user about slow update
                    if (statusHandler != null)
                        statusHandler(" Table " + DataTableName(colTableID));

                    // Each table commits separately. An exception partway through leaves earlier
                    // tables committed while SchemaVersion still reads 13.
                    SqlCeTransaction tranUpdateSetting = connection.BeginTransaction(); 
                    SqlCeCommand cmdUpdateSetting2 = connection.CreateCommand();
                    cmdUpdateSetting2.Transaction = tranUpdateSetting;

                    // Any existing Time table of this name is dropped through ExecuteNonQuerySafe
                    // before ExecuteOnDataTable runs for the Time suffix.
                    cmdUpdateSetting2.CommandText = "drop table data" + DataTableName(colTableID) + "Time";
                    ExecuteNonQuerySafe(cmdUpdateSetting2);

                    ExecuteOnDataTable(cmdUpdateSetting2, colTableID, "Time");

                    // The offset is formatted with the invariant culture so the SQL text always
                    // uses a '.' decimal separator, for example -0.0833 rather than -0,0833 under
                    // a comma-decimal culture.
                    cmdUpdateSetting2.CommandText = StringLookup.dgf(31862) + DataTableName(colTableID)
                        + StringLookup.dgf(31867) + offsetdays.ToString(CultureInfo.InvariantCulture)
                        + StringLookup.dgf(32133) + DataTableName(colTableID) + StringLookup.dgf(32225);
                    ExecuteNonQuery(cmdUpdateSetting2);

                    // delete the temp table
                    cmdUpdateSetting2.CommandText = "drop table data" + DataTableName(colTableID);
                    ExecuteNonQuery(cmdUpdateSetting2);

                    // rename the old dataint table to be the new one
                    cmdUpdateSetting2.CommandText = "alter table dataint" + DataTableName(colTableID) + " rename to data"
                        + DataTableName(colTableID) + StringLookup.dgf(32213);
                    ExecuteNonQuery(cmdUpdateSetting2);
                    tranUpdateSetting.Commit();
                    cmdUpdateSetting2.Dispose();
                    tranUpdateSetting.Dispose();
                }
                rsCols.Close();
                rsCols.Dispose();

                // get all the Agent tables
                cmdUpdateSetting.CommandText = "select table_id, column_id from columns where Type = 2;";
                // Each Type 2 row identifies one agent column by table_id and column_id together.
                // The two-argument DataTableName builds the name for that pair.
                SqlCeResultSet rsAgentCols = ExecuteReader(cmdUpdateSetting);

                while (rsAgentCols.Read())
                {
                    int iDataTableID = rsAgentCols.GetInt32(0);
                    int iDataColumnID = rsAgentCols.GetInt32(1);

                    // Call a delegate if we have one - to inform user about slow update
                    if (statusHandler != null)
                        statusHandler(" Table " + DataTableName(iDataTableID, iDataColumnID));

                    SqlCeTransaction tranUpdateAgent = connection.BeginTransaction();
                    SqlCeCommand cmdUpdateAgent2 = connection.CreateCommand();
                    cmdUpdateAgent2.Transaction = tranUpdateAgent;

                    // EnsureDataTable receives the transaction-bound command, so its Time table
                    // work falls inside this agent's transaction. The statement that follows uses
                    // a different middle lookup string from the Time-column loop but the same
                    // invariant offset text.
                    EnsureDataTable(iDataTableID, iDataColumnID, "Time", cmdUpdateAgent2);

                    cmdUpdateAgent2.CommandText = StringLookup.dgf(31862) + DataTableName(iDataTableID, iDataColumnID)
                        + StringLookup.dgf(32063) + offsetdays.ToString(CultureInfo.InvariantCulture)
                        + StringLookup.dgf(32113) + DataTableName(iDataTableID, iDataColumnID) + StringLookup.dgf(32225);

                    ExecuteNonQuery(cmdUpdateAgent2);

                    // delete the temp table
                    cmdUpdateAgent2.CommandText = "drop table data" + DataTableName(iDataTableID, iDataColumnID);
                    ExecuteNonQuery(cmdUpdateAgent2);

                    // rename the old dataint table to be the new one
                    cmdUpdateAgent2.CommandText = "alter table dataint" + DataTableName(iDataTableID, iDataColumnID)
                        + " rename to data" + DataTableName(iDataTableID, iDataColumnID) + StringLookup.dgf(32213);
                    ExecuteNonQuery(cmdUpdateAgent2);

                    // Each agent is marked with DateSchemaVersion 14 in schemaagent inside its own
                    // transaction. Agents converted before a failure stay marked while the overall
                    // SchemaVersion remains 13.
                    cmdUpdateAgent2.CommandText = "update schemaagent set DateSchemaVersion = 14 where Table_Id=@iDataTableID and Column_id=@iDataColumnID";
                    cmdUpdateAgent2.Parameters.Clear();
                    cmdUpdateAgent2.Parameters.Add("@iDataTableID", iDataTableID);
                    cmdUpdateAgent2.Parameters.Add("@iDataColumnID", iDataColumnID);
                    ExecuteNonQuery(cmdUpdateAgent2);

                    tranUpdateAgent.Commit();
                    cmdUpdateAgent2.Dispose();
                    tranUpdateAgent.Dispose();

                }
                rsAgentCols.Close();
                rsAgentCols.Dispose();
                cmdUpdateSetting.Dispose();

                // flag that we've done this task
                StoreSetting("SchemaVersion", 14);
            }
        }

        /// <summary>
        /// Runs only at schema 14. CreateLaserSyncTable and the version 15 write both receive the
        /// transaction-bound command and commit together.
        /// </summary>
        internal void UpgradeToVersion15()
        {
            int schema = CheckSchemaVersion();

            if (schema == 14)
            {
                SqlCeCommand cmdUpdate = connection.CreateCommand();
                SqlCeTransaction updateTransaction = connection.BeginTransaction();
                cmdUpdate.Transaction = updateTransaction;

                // Call a delegate if we have one - to inform user about slow update
                if (statusHandler != null)
                    statusHandler(" Updating database to Schema 15, please wait ..");

                CreateLaserSyncTable(cmdUpdate);

                // flag that we've done this task
                StoreSetting(cmdUpdate, "SchemaVersion", 15);

                updateTransaction.Commit();
                cmdUpdate.Dispose();
                updateTransaction.Dispose();
            }
        }

        /// <summary>
        /// Runs only at schema 15. CreateAzureSyncTables receives the transaction-bound command,
        /// while 16 is stored through the StoreSetting overload that takes no command.
        /// </summary>
        internal void UpgradeToVersion16()
        {
            int schema = CheckSchemaVersion();

            if (schema == 15)
            {
                SqlCeCommand cmdUpdate = connection.CreateCommand();
                SqlCeTransaction updateTransaction = connection.BeginTransaction();
                cmdUpdate.Transaction = updateTransaction;

                // Call a delegate if we have one - to inform user about slow update
                if (statusHandler != null)
                    statusHandler(" Updating database to Schema 16, please wait ..");

                CreateAzureSyncTables(cmdUpdate);

                // flag that we've done this task
                StoreSetting("SchemaVersion", 16);

                updateTransaction.Commit();
                cmdUpdate.Dispose();
                updateTransaction.Dispose();
            }
        }

        /// <summary>
        /// Runs only at schema 16. It adds a nullable smallint to EventLog, plus a nullable
        /// nvarchar(255) and a bit flag to Agents, then stores 17.
        /// </summary>
        internal void UpgradeToVersion17()
        {
            int schema = CheckSchemaVersion();

            if (schema == 16)
            {
                SqlCeCommand cmdUpdate = connection.CreateCommand();
                SqlCeTransaction updateTransaction = connection.BeginTransaction();
                cmdUpdate.Transaction = updateTransaction;

                // Call a delegate if we have one - to inform user about slow update
                if (statusHandler != null)
                    statusHandler(" Updating database to Schema 17, please wait ..");

                // New 'EventLog' columns
                cmdUpdate.CommandText = "Alter Table EventLog Add Column ReceptionistProduct smallint;";
                ExecuteNonQuery(cmdUpdate);

                // now add some flags to agents for custom dial tones, and DDI options
                cmdUpdate.CommandText = "Alter Table Agents Add Column CustomDialTone nvarchar(255);";
                ExecuteNonQuery(cmdUpdate);

                // The DEFAULT 0 is what allows a NOT NULL column to be added to an Agents table
                // that already has rows; existing agents read 0.
                cmdUpdate.CommandText = "Alter Table Agents Add Column NotAvailByDDI bit DEFAULT 0 NOT NULL;";
                ExecuteNonQuery(cmdUpdate);

                // flag that we've done this task
                StoreSetting("SchemaVersion", 17);

                updateTransaction.Commit();
                cmdUpdate.Dispose();
                updateTransaction.Dispose();
            }
        }

        /// <summary>
        /// Runs only at schema 17. CreateDiscoveryTables runs on the transaction-bound command
        /// before 18 is stored.
        /// </summary>
        internal void UpgradeToVersion18()
        {
            int schema = CheckSchemaVersion();

            if (schema == 17)
            {
                SqlCeCommand cmdUpdate = connection.CreateCommand();
                SqlCeTransaction updateTransaction = connection.BeginTransaction();
                cmdUpdate.Transaction = updateTransaction;

                // Call a delegate if we have one - to inform user about slow update
                if (statusHandler != null)
                    statusHandler(" Updating database to Schema 18, please wait ..");

                CreateDiscoveryTables(cmdUpdate);

                // flag that we've done this task
                StoreSetting("SchemaVersion", 18);

                updateTransaction.Commit();
                cmdUpdate.Dispose();
                updateTransaction.Dispose();
            }
        }

        /// <summary>
        /// Runs only at schema 18. It builds the table from CreateTimeChangesTable on the
        /// transaction-bound command, then stores 19.
        /// </summary>
        internal void UpgradeToVersion19()
        {
            int schema = CheckSchemaVersion();

            if (schema == 18)
            {
                SqlCeCommand cmdUpdate = connection.CreateCommand();
                SqlCeTransaction updateTransaction = connection.BeginTransaction();
                cmdUpdate.Transaction = updateTransaction;

                // Call a delegate if we have one - to inform user about slow update
                if (statusHandler != null)
                    statusHandler(" Updating database to Schema 19, please wait ..");

                CreateTimeChangesTable(cmdUpdate);

                // flag that we've done this task
                StoreSetting("SchemaVersion", 19);

                updateTransaction.Commit();
                cmdUpdate.Dispose();
                updateTransaction.Dispose();
            }
        }

        /// <summary>
        /// Runs only at schema 19 and stores 20 once RunMaintenanceCommand has run on the
        /// transaction-bound command.
        /// </summary>
        internal void UpgradeToVersion20()
        {
            int schema = CheckSchemaVersion();

            if (schema == 19)
            {
                SqlCeCommand cmdUpdate = connection.CreateCommand();
                SqlCeTransaction updateTransaction = connection.BeginTransaction();
                cmdUpdate.Transaction = updateTransaction;

                // Call a delegate if we have one - to inform user about slow update
                if (statusHandler != null)
                    statusHandler(" Updating database to Schema 20, please wait ..");

                RunMaintenanceCommand(cmdUpdate);

                // flag that we've done this task
                StoreSetting("SchemaVersion", 20);

                updateTransaction.Commit();
                cmdUpdate.Dispose();
                updateTransaction.Dispose();
            }
        }

        /// <summary>
        /// Runs only at schema 20. The version written is schema + 1, which is always 21 here
        /// because of the equality check.
        /// </summary>
        internal void UpgradeToVersion21()
        {
            int schema = CheckSchemaVersion();

            if (schema == 20)
            {
                SqlCeCommand cmdUpdate = connection.CreateCommand();
                SqlCeTransaction updateTransaction = connection.BeginTransaction();
                cmdUpdate.Transaction = updateTransaction;

                // Call a delegate if we have one - to inform user about slow update
                if (statusHandler != null)
                    statusHandler(StringLookup.dgf(30927));

                RunCleanupCommand(cmdUpdate);

                // flag that we've done this task
                StoreSetting("SchemaVersion", schema + 1);

                updateTransaction.Commit();
                cmdUpdate.Dispose();
                updateTransaction.Dispose();
            }
        }

        /// <summary>
        /// Runs only at schema 21. ApplyRetentionPolicy is passed the target version, schema + 1 =
        /// 22, which is also the value stored.
        /// </summary>
        internal void UpgradeToVersion22()
        {
            int schema = CheckSchemaVersion();

            if (schema == 21)
            {
                SqlCeCommand cmdUpdate = connection.CreateCommand();
                SqlCeTransaction updateTransaction = connection.BeginTransaction();
                cmdUpdate.Transaction = updateTransaction;

                // Call a delegate if we have one - to inform user about slow update
                if (statusHandler != null)
                    statusHandler(StringLookup.dgf(30741));

                ApplyRetentionPolicy(cmdUpdate, schema + 1);

                // flag that we've done this task
                StoreSetting("SchemaVersion", schema + 1);

                updateTransaction.Commit();
                cmdUpdate.Dispose();
                updateTransaction.Dispose();
            }
        }

        /// <summary>
        /// Runs only at schema 22 and stores 23 whether or not the guarded statements below run.
        /// </summary>
        internal void UpgradeToVersion23()
        {
            int schema = CheckSchemaVersion();

            if (schema == 22)
            {
                SqlCeCommand cmdUpdate = connection.CreateCommand();
                SqlCeTransaction updateTransaction = connection.BeginTransaction();
                cmdUpdate.Transaction = updateTransaction;

                // Call a delegate if we have one - to inform user about slow update
                if (statusHandler != null)
                    statusHandler(StringLookup.dgf(30803));

                // The seven statements run only when RowExists reports no matching row, so a
                // database that already has that row skips them. They run in order inside the
                // transaction, through the command's own ExecuteNonQuery rather than this class's
                // wrapper.
                if (!RowExists(StringLookup.dgf(31115), StringLookup.dgf(31134)))
                {
                    cmdUpdate.CommandText = StringLookup.dgf(31213);
                    cmdUpdate.ExecuteNonQuery();

                    cmdUpdate.CommandText = StringLookup.dgf(31015);
                    cmdUpdate.ExecuteNonQuery();

                    cmdUpdate.CommandText = StringLookup.dgf(31000);
                    cmdUpdate.ExecuteNonQuery();

                    cmdUpdate.CommandText = StringLookup.dgf(31052);
                    cmdUpdate.ExecuteNonQuery();

                    cmdUpdate.CommandText = StringLookup.dgf(31411);
                    cmdUpdate.ExecuteNonQuery();

                    cmdUpdate.CommandText = StringLookup.dgf(31457);
                    cmdUpdate.ExecuteNonQuery();

                    cmdUpdate.CommandText = StringLookup.dgf(31431);
                    cmdUpdate.ExecuteNonQuery();
                }

                StoreSetting("SchemaVersion", schema + 1);

                updateTransaction.Commit();
                cmdUpdate.Dispose();
                updateTransaction.Dispose();
            }
        }

        /// <summary>
        /// Runs only at schema 23 and opens no transaction here, because NormalizeStoredValues
        /// creates its own commands and transaction. 24 is stored only after that call returns.
        /// </summary>
        internal void UpgradeToVersion24()
        {
            int schema = CheckSchemaVersion();

            if (schema == 23)
            {
                // Call a delegate if we have one - to inform user about slow update
                if (statusHandler != null)
                    statusHandler(StringLookup.dgf(31290));

                // count starts at zero and is passed by reference; its value afterwards is not
                // used here.
                int count = 0;
                NormalizeStoredValues(ref count);
                StoreSetting("SchemaVersion", schema + 1);
            }
        }

        /// <summary>
        /// Runs only at schema 24 and runs two statements in one transaction. The version stored is
        /// the schemaVersion field rather than schema + 1, so the final version is whatever that
        /// field holds, committed together with the two statements.
        /// </summary>
        internal void FinalizeSchemaVersion()
        {
            int schema = CheckSchemaVersion();

            if (schema == 24)
            {
                SqlCeCommand cmdUpdate = connection.CreateCommand();
                SqlCeTransaction updateTransaction = connection.BeginTransaction();
                cmdUpdate.Transaction = updateTransaction;

                // Call a delegate if we have one - to inform user about slow update
                if (statusHandler != null)
                    statusHandler(" Updating database to Schema 25, please wait ..");

                cmdUpdate.CommandText = StringLookup.dgf(31672);
                cmdUpdate.ExecuteNonQuery();
                cmdUpdate.CommandText = StringLookup.dgf(31725);
                cmdUpdate.ExecuteNonQuery();

                // flag that we've done this task
                StoreSetting("SchemaVersion", schemaVersion);

                updateTransaction.Commit();
                cmdUpdate.Dispose();
                updateTransaction.Dispose();
            }
        }

        /// <summary>
        /// Flags stored strings that do not look like canonical values. It takes per-id counts from
        /// CalculateStringOccurrences, runs two setup statements, then reads every (id, text) row.
        /// Each row judged invalid is passed to a parameterised statement. Two closing statements
        /// then commit in their own transaction, and ClearCache runs last.
        /// </summary>
        internal void NormalizeStoredValues(ref int count)
        {
            Dictionary<int, int> usage = CalculateStringOccurrences(ref count);

            SqlCeCommand cmd = connection.CreateCommand();
            cmd.CommandText = StringLookup.dgf(31523);
            ExecuteNonQuerySafe(cmd);
            cmd.CommandText = StringLookup.dgf(31545);
            cmd.ExecuteNonQuery();

            cmd.CommandText = StringLookup.dgf(31554);
            SqlCeResultSet rs = ExecuteReader(cmd);
            idToName.Clear();
            idByName.Clear();

            while (rs.Read())
            {
                int id = rs.GetInt32(0);
                string text = rs.GetString(1);
                bool invalid = false;
                float value;

                // A text passes at once if it starts with the lookup prefix and MyFloat.FromHex
                // parses it; otherwise the checks below decide. Because of the ||, FromHex is
                // tried only on texts that carry that prefix.
                if (!text.StartsWith(StringLookup.dgf(25733)) || !MyFloat.FromHex(text, out value))
                {
                    // float.TryParse and ToString use the current culture. In a '.' culture, a
                    // parsed text is flagged only if its id is in usage and it differs from
                    // value.ToString() both as is and after trimming trailing zeros and then a
                    // trailing dot. "2.0" trims to "2" and "1.50" to "1.5", so both are kept.
                    // "007" stays unequal to "7", so it is flagged if used.
                    if (float.TryParse(text, out value))
                    {
                        if (value.ToString() != text
                            && value.ToString() != text.TrimEnd('0').TrimEnd('.')
                            && usage.ContainsKey(id))
                        {
                            invalid = true;
                        }
                    }
                    else if (text.Contains(StringLookup.dgf(25735)))
                    {
                        // Texts carrying the lookup marker are split on commas. Exactly two parts
                        // that both parse as invariant floats, such as "1.5, 2", are flagged only
                        // when the id is in usage. Any other shape is always flagged.
                        string[] parts = text.Split(',');
                        float first, second;
                        if (parts.Length == 2
                            && float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out first)
                            && float.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out second))
                        {
                            if (usage.ContainsKey(id))
                                invalid = true;
                        }
                        else
                        {
                            invalid = true;
                        }
                    }
                    else
                    {
                        // A text that neither parses as a number nor carries the marker is flagged
                        // whether or not it is used.
                        invalid = true;
                    }
                }

                if (invalid)
                {
                    // A new command is created for each flagged row, and the row's id and text are
                    // bound as its two parameters.
                    cmd = connection.CreateCommand();
                    cmd.CommandText = StringLookup.dgf(25729);
                    cmd.Parameters.Clear();
                    cmd.Parameters.Add(StringLookup.dgf(25855), id);
                    cmd.Parameters.Add(StringLookup.dgf(25793), text);
                    ExecuteNonQuery(cmd);
                }
            }
            rs.Close();
            rs.Dispose();
            cmd.Dispose();

            usage.Clear();

            // The two closing statements run only after the reader is closed, and they commit
            // together in a transaction of their own.
            SqlCeCommand cmdUpdate = connection.CreateCommand();
            SqlCeTransaction updateTransaction = connection.BeginTransaction();
            cmdUpdate.Transaction = updateTransaction;
            cmdUpdate.CommandText = StringLookup.dgf(25801);
            cmdUpdate.ExecuteNonQuery();
            cmdUpdate.CommandText = StringLookup.dgf(25636);
            cmdUpdate.ExecuteNonQuery();
            updateTransaction.Commit();
            cmdUpdate.Dispose();
            updateTransaction.Dispose();
            // The lookups were emptied above; they are reloaded from the strings as now stored.
            ClearCache();
        }

        /// <summary>
        /// Sums, over every row of Columns, the Data row count of that row's product. Each product
        /// is counted once and cached in tableMap. Example: a product with 3 Columns rows and 10
        /// Data rows adds 30, and one with 1 column and 4 rows adds 4, for a total of 34.
        /// </summary>
        private int CountProductItems()
        {
            int count = 0;

            Dictionary<Products, int> tableMap = new Dictionary<Products, int>();

            SqlCeCommand cmd = connection.CreateCommand();
            SqlCeResultSet rs = null;

            cmd.CommandText = "Select ID, Product From Columns";
            rs = ExecuteReader(cmd);

            while (rs.Read())
            {
                Products product = (Products)rs.GetInt32(1);

                if (!tableMap.ContainsKey(product))
                {
                    cmd.CommandText = "SELECT Count(*) FROM dbo.Data WHERE Product=?;";
                    cmd.Parameters.Clear();
                    cmd.Parameters.Add("@Product", (int)product);
                    tableMap.Add(product, (int)ExecuteScalar(cmd));
                }

                count += tableMap[product];

            } // end while (rs.Read())
            rs.Close();
            rs.Dispose();

            cmd.Dispose();

            return count;
        }
    }
}
