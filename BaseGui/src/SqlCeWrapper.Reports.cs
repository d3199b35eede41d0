/*
 * Keeps per-map sort names and fuel strategy rows in step with the database, caches the Strings
 * table as two-way maps, and answers "?" data queries about stored parameter samples. IsDataQuery
 * screens a token array; DataQuery then parses the time window, split, tolerance and parameter
 * names, resolves the names to parameter IDs, and hands them either to WriteXmlReport (after
 * TOLERANT ON) or to BuildTextReport. Both reports read rows per parameter through ReadData and
 * turn string-valued rows back into text with GetString. Compact holds syncRoot while it moves the
 * database file to a backup name, compacts it back to the original name and reopens the
 * connection, updating compactState for CompactProgress. GenerateBackupName supplies the unused
 * date-stamped names that Compact and Backup write to.
 */
using System.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.Xml;
using CommsLibrary;

namespace BaseGui
{
	public partial class SqlCeWrapper
    {
        /// <summary>
        /// Makes the MapSort row for this map hold the given name: it inserts a row when the map
        /// has none, updates SortID when the stored text differs, and writes nothing when it
        /// already matches.
        /// </summary>
        private void SaveEpromName(EpromMaps mapID, string name)
        {
            SqlCeCommand sqlCommand = new SqlCeCommand();

            sqlCommand.CommandText = "SELECT [MapID], [SortID] FROM [MapSort] WHERE [MapID] = ?";
            sqlCommand.Parameters.Clear();
            sqlCommand.Parameters.Add("?", (int)mapID);

            // The result set stays open while the insert or update below runs on the same command
            // object, and is closed only at the end.
            SqlCeResultSet sqlResult = ExecuteReader(sqlCommand);

            if (!sqlResult.Read())  // If not then insert 
            {
                sqlCommand.CommandText = "INSERT INTO [MapSort] ([MapID], [SortID]) VALUES (?, ?)";
                sqlCommand.Parameters.Clear();
                sqlCommand.Parameters.Add("?", (int)mapID);
                sqlCommand.Parameters.Add("?", name);
                sqlCommand.ExecuteNonQuery();
            }
            else if (sqlResult.GetString(1) != name)   // If same do nothing
            {
                sqlCommand.CommandText = "UPDATE [MapSort] SET [SortID] = ? WHERE [MapID] = ?";
                sqlCommand.Parameters.Clear();
                sqlCommand.Parameters.Add("?", name);
                sqlCommand.Parameters.Add("?", (int)mapID);
                sqlCommand.ExecuteNonQuery();
            }

            sqlResult.Close();
            sqlResult.Dispose();

            sqlCommand.Dispose();
        }

        /// <summary>
        /// Thin wrappers over StoreEntry that fix the unused arguments: this one uses
        /// EntryKind.Standard with flags 0, SetEntryByKind keeps flags 0, and SetEntryByFlags keeps
        /// Standard.
        /// </summary>
        private void SetEntry(EpromMaps mapID, int systemID, string stringID, Dictionary<string, EpromEntry> fuelStrategyResults)
        {
            StoreEntry(mapID, systemID, stringID, EntryKind.Standard, 0, fuelStrategyResults);
        }

        private void SetEntryByKind(EpromMaps mapID, int systemID, string stringID, EntryKind strategyID, Dictionary<string, EpromEntry> fuelStrategyResults)
        {
            StoreEntry(mapID, systemID, stringID, strategyID, 0, fuelStrategyResults);
        }

        private void SetEntryByFlags(EpromMaps mapID, int systemID, string stringID, byte minBoost, Dictionary<string, EpromEntry> fuelStrategyResults)
        {
            StoreEntry(mapID, systemID, stringID, EntryKind.Standard, minBoost, fuelStrategyResults);
        }

        /// <summary>
        /// Writes a FuelStrategyResults row only when it is new or changed, using the caller's
        /// dictionary as the record of what is already stored. The dictionary itself is not updated
        /// here, so it still shows the state from before this call.
        /// </summary>
        private void StoreEntry(EpromMaps mapID, int systemID, string stringID, EntryKind strategyID, byte minBoost, Dictionary<string, EpromEntry> fuelStrategyResults)
        {
            EpromEntry fuelStrategyResult;

            // Keys are "mapID,systemID" with the map as its integer; for example, map 3 on system
            // 12 is looked up as "3,12".
            if (fuelStrategyResults.TryGetValue(((int)mapID).ToString() + "," + systemID.ToString(), out fuelStrategyResult))
            {
                // An existing entry is rewritten only if at least one of text, mode and flags
                // differs; if all three match, nothing is sent to the database.
                if ((fuelStrategyResult.SlotText == stringID) && (fuelStrategyResult.Mode == strategyID) &&
                    (fuelStrategyResult.SlotFlags == minBoost))      // If same then do nothing
                {
                    return;
                }

                SqlCeCommand sqlCommand = connection.CreateCommand();

                // Already there so update it
                sqlCommand.CommandText = "UPDATE [FuelStrategyResults] SET [StringID] = ?, [StrategyID] = ?, [MinBoost] = ? WHERE [MapID] = ? AND [SystemID] = ?";
                sqlCommand.Parameters.Clear();
                // The text is stored as a numeric string ID obtained from GetStringID, not as the
                // text itself.
                sqlCommand.Parameters.Add("?", GetStringID(stringID));
                sqlCommand.Parameters.Add("?", strategyID);
                sqlCommand.Parameters.Add("?", minBoost);
                sqlCommand.Parameters.Add("?", (int)mapID);
                sqlCommand.Parameters.Add("?", systemID);

                sqlCommand.ExecuteNonQuery();
                sqlCommand.Dispose();
            }
            else
            {
                SqlCeCommand insertCommand = connection.CreateCommand();

                // Not there so insert new one
                insertCommand.CommandText = "INSERT INTO [FuelStrategyResults] ([MapID], [SystemID], [StringID], [StrategyID], [MinBoost]) VALUES (?, ?, ?, ?, ?)";
                insertCommand.Parameters.Add("?", (int)mapID);
                insertCommand.Parameters.Add("?", systemID);
                insertCommand.Parameters.Add("?", GetStringID(stringID));
                insertCommand.Parameters.Add("?", strategyID);
                insertCommand.Parameters.Add("?", minBoost);

                insertCommand.ExecuteNonQuery();
                insertCommand.Dispose();
            }
        }

        /// <summary>
        /// Empties both string maps and resets nextId to -1, so the following load reads the whole
        /// Strings table rather than only newer rows.
        /// </summary>
        private void ClearCache()
        {
			idToName.Clear();
            idByName.Clear();
            nextId = -1;

            LoadStringIds(nextId);
        }

        /// <summary>
        /// Adds rows from the Strings table to idToName and idByName, reading all rows when fromID
        /// is -1 and otherwise only those with a StringID above fromID. Existing keys are never
        /// overwritten, so when two rows share the same text, idByName keeps the first ID read.
        /// </summary>
        private void LoadStringIds( int fromID )
        {
            lock (syncRoot)
            {
                bool ok = WaitForMutex();

                // If the mutex is not obtained, the method returns without reading anything and
                // without calling ReleaseAccessLock.
                if (!ok)
                {
                    return;
                }

                SqlCeCommand sqlCommand;

                if (fromID == -1)
                {
                    sqlCommand = connection.CreateCommand();
                    sqlCommand.CommandText = "SELECT [StringID], [DataString] FROM [Strings]";
                }
                else
                {
                    sqlCommand = connection.CreateCommand();
                    sqlCommand.CommandText = "SELECT [StringID], [DataString] FROM [Strings] WHERE [StringID] > ?";
                    sqlCommand.Parameters.Add("?", fromID);
                }

                SqlCeResultSet sqlResult = ExecuteReader(sqlCommand);

                int maxID = -1;

                while (sqlResult.Read())
                {
                    int stringID = sqlResult.GetInt32(0);
                    string key = sqlResult.GetString(1);

                    if (!idToName.ContainsKey(stringID))
                    {
                        idToName.Add(stringID, key);
                    }

                    if (!idByName.ContainsKey(key))
                    {
                        idByName.Add(key, stringID);
                    }

                    // maxID ends as the ID of the last row read; the query has no ORDER BY.
                    maxID = stringID;
                }

                sqlResult.Close();
                sqlResult.Dispose();

                sqlCommand.Dispose();

                // nextId only moves forward. For example, reading IDs 0 to 41 gives nextId 42, and
                // an empty table after ClearCache turns -1 into 0 because -1 >= -1.
                if (maxID >= nextId)
                {
                    nextId = maxID + 1;
                }

                ReleaseAccessLock();
            }
        }

        /// <summary>
        /// Rebuilds cacheEntries and deletedRowCounts from DataTables, keyed by the name
        /// DataTableName builds from the ProductID and InfoStringID columns. deletedRowCounts
        /// starts with the same value as SecondId, which is read from the ParamID column.
        /// Dictionary.Add throws if two rows produce the same name.
        /// </summary>
        private void LoadTableDefinitions()
        {
            SqlCeCommand sqlCommand = connection.CreateCommand();

            sqlCommand.CommandText = "SELECT [TableID], [ProductID], [InfoStringID], [ParamID] FROM [DataTables]";

            SqlCeResultSet sqlResult = ExecuteReader(sqlCommand);

            deletedRowCounts.Clear();
            cacheEntries.Clear();

            while (sqlResult.Read())
            {
                string dataTableName = DataTableName(sqlResult.GetInt32(1), sqlResult.GetInt32(2));
                CacheEntry tableInfo = new CacheEntry();
                tableInfo.FirstId = sqlResult.GetInt32(0);
                tableInfo.SecondId = sqlResult.GetInt32(3);
                deletedRowCounts.Add(dataTableName, tableInfo.SecondId);
                cacheEntries.Add(dataTableName, tableInfo);
            }

            sqlResult.Close();
            sqlResult.Dispose();
            sqlCommand.Dispose();
        }

        /// <summary>
        /// Returns true only when the first token starts with '?' and some later token is one of
        /// the report keywords, compared case-insensitively. An empty first token gives false. For
        /// example, "?RPM LAST 2" passes, while "?RPM" and "?RPM MIN 5" do not, because MIN, HOUR
        /// and SEC are not in the list.
        /// </summary>
        public bool IsDataQuery(string command, string[] tokens)
        {
            bool isValidCommand = false;

            if (tokens[0] != "")
		    {
			    char starter = tokens[0][0];

			    if ((starter == '?') && (tokens[0] != "HELP"))
			    {
				    bool isReport = false;

				    // Scans from the last token down to index 1, stopping at the first keyword, so
				    // token 0 is never checked against the list.
				    for (int i = tokens.GetUpperBound(0); (i > 0) && !isReport; i--)
				    {
					    if (    (tokens[i].ToUpper() == "LAST")
                            ||  (tokens[i].ToUpper() == "FROM") 
                            ||  (tokens[i].ToUpper() == "TO")
                            ||  (tokens[i].ToUpper() == "PARAMS")
                            ||  (tokens[i].ToUpper() == "COMPRESSION") 
                            ||  (tokens[i].ToUpper() == "SPLIT") 
                            )
					    {
						    isReport = true;
					    }
				    }

				    if (isReport)
				    {
					    isValidCommand = true;
				    }
			    }
		    }

		    return isValidCommand;
	    }

        /// <summary>
        /// Parses the tokens into a time window, which by default is the last minute up to now,
        /// plus options and parameter names, then builds the report. Tokens are upper-cased in the
        /// caller's array. A keyword that needs a value consumes the next token. The same keyword
        /// in the last position fails its guard and falls through to the final else, becoming a
        /// parameter name.
        /// </summary>
        public void DataQuery(string[] tokens, int systemID, out string reply, Stream stream )
        {
            // from and to are taken from one DateTime.Now reading, so the default window is
            // exactly 60 seconds long.
            DateTime from = DateTime.Now;
            DateTime to = from;
            from = from.AddMinutes(-1);

            bool isValidCommand = true;
            List<string> paramNames = new List<string>();

            Products productID = GetProductID(systemID);
            // Error replies are suppressed only once tolerant is set, so a bad token placed before
            // TOLERANT ON still writes reply text.
            bool tolerant = false;
            int splitTimeSeconds = 0;

            reply = "";

            int[] paramIDs;

            for ( int i = 0; i < tokens.GetLength(0); i++ )
            {
                tokens[i] = tokens[i].ToUpper();

                // LAST counts in days and accepts fractions: "LAST 0.5" sets from to 12 hours
                // before the current time.
                if (tokens[i] == "LAST" && i < tokens.GetLength(0) - 1)
                {
                    i++;

                    float minsFloat;

                    if (MyFloat.TryParse(tokens[i], out minsFloat))
                    {
                        from = DateTime.Now;
                        from = from.AddDays(-minsFloat);
                    }
                    else
                    {
                        if (!tolerant)
                        {
                            reply = "Days is not a number";
                        }

                        isValidCommand = false;
                    }
                }
                else if (tokens[i] == "HOUR" && i < tokens.GetLength(0) - 1)
                {
                    i++;

                    float hoursFloat;

                    if (MyFloat.TryParse(tokens[i], out hoursFloat))
                    {
                        from = DateTime.Now;
                        from = from.AddHours(-hoursFloat);
                    }
                    else
                    {
                        if (!tolerant)
                        {
                            reply = "Hour is not a number";
                        }

                        isValidCommand = false;
                    }
                }
                else if (tokens[i] == "MIN" && i < tokens.GetLength(0) - 1)
                {
                    i++;

                    float minsFloat;

                    if (MyFloat.TryParse(tokens[i], out minsFloat))
                    {
                        from = DateTime.Now;
                        from = from.AddMinutes(-minsFloat);
                    }
                    else
                    {
                        if (!tolerant)
                        {
                            reply = "Minute is not a number";
                        }

                        isValidCommand = false;
                    }
                }
                else if (tokens[i] == "SEC" && i < tokens.GetLength(0) - 1)
                {
                    i++;

                    float secondsFloat;

                    if (MyFloat.TryParse(tokens[i], out secondsFloat))
                    {
                        from = DateTime.Now;
                        from = from.AddSeconds( - secondsFloat);
                    }
                    else
                    {
                        if (!tolerant)
                        {
                            reply = "Second is not a number";
                        }

                        isValidCommand = false;
                    }
                }
                else if (tokens[i] == "FROM" && i < tokens.GetLength(0) - 1)
                {
                    i++;
                    // On failure, TryParse sets from to DateTime.MinValue, but the command is then
                    // marked invalid anyway.
                    if (DateTime.TryParse(tokens[i], out from))
                    {
                        // An optional UTC token after the date marks the time as UTC and is
                        // consumed; without it the time is taken as local. Because tokens are
                        // upper-cased first, "utc" also matches.
                        if (tokens.GetUpperBound(0) >= (i + 1) && tokens[i + 1] == "UTC")
                        {
                            from = DateTime.SpecifyKind(from, DateTimeKind.Utc);
                            i++;
                        }
                        else
                        {
                            from = DateTime.SpecifyKind(from, DateTimeKind.Local);
                        }
                    }
                    else
                    {
                        if (!tolerant)
                        {
                            reply = "From time is badly formed";
                        }
                        isValidCommand = false;
                    }

                }
                else if (tokens[i] == "TO" && i < tokens.GetLength(0) - 1)
                {
                    i++;
                    if (DateTime.TryParse(tokens[i], out to))
                    {
                        if (tokens.GetUpperBound(0) >= (i + 1) && tokens[i + 1] == "UTC")
                        {
                            to = DateTime.SpecifyKind(to, DateTimeKind.Utc);
                            i++;
                        }
                        else
                        {
                            to = DateTime.SpecifyKind(to, DateTimeKind.Local);
                        }
                    }
                    else
                    {
                        if (!tolerant)
                        {
                            reply = "To time is badly formed";
                        }
                        isValidCommand = false;
                    }
                }
                else if (tokens[i] == "SPLIT" && i < tokens.GetLength(0) - 1)
                {
                    i++;

                    // A failed parse leaves splitTimeSeconds at 0, which means no pause between
                    // XML chunks.
                    if (!int.TryParse(tokens[i], out splitTimeSeconds))
                    {
                        if (!tolerant)
                        {
                            reply = "Invalid split time";
                        }

                        isValidCommand = false;
                    }
                }
                else if (tokens[i] == "PARAMS")
                {
                    SqlCeCommand sqlCommand = new SqlCeCommand();
                    sqlCommand.CommandText = "SELECT [ParamName] FROM [ParamNames] WHERE [Product] = ?";
                    sqlCommand.Parameters.Clear();
                    sqlCommand.Parameters.Add("?", productID);

                    SqlCeResultSet sqlResult = ExecuteReader(sqlCommand);

                    while (sqlResult.Read())
                    {
                        paramNames.Add(sqlResult.GetString(0));
                    }

                    sqlResult.Close();
                    sqlResult.Dispose();
                    sqlCommand.Dispose();
                }
                else if (tokens[i] == "TOLERANT")
                {
                    // TOLERANT always consumes the next token, but only ON sets the flag;
                    // "TOLERANT OFF" leaves it false.
                    i++;
                    if (tokens.GetUpperBound(0) >= i && tokens[i] == "ON")
                    {
                        tolerant = true;
                    }
                }
                else if (tokens[i] == "*")
                {
                    // Do nothing
                }
                else
                {
                    // Any token that is not a recognised keyword is taken as a parameter name.
                    paramNames.Add(tokens[i]);
                }
            }

            if (isValidCommand)
            {
                if (paramNames.Count == 0)
                {
                    isValidCommand = false;

                    if (!tolerant)
                    {
                        reply = "No parameters given";
                    }
                }
            }

            paramIDs = new int[paramNames.Count];

            if (isValidCommand)
            {
                // Each name is looked up for the system's product first, then under Products.Null;
                // -1 means the name is unknown. The loop carries on after a miss, so reply names
                // the last unknown parameter.
                for (int paramIndex = 0; paramIndex < paramNames.Count; paramIndex++)
                {
                    paramIDs[paramIndex] = GetParamID(productID, paramNames[paramIndex]);

                    if (paramIDs[paramIndex] == -1)
                    {
                        paramIDs[paramIndex] = GetParamID(Products.Null, paramNames[paramIndex]);
                    }

                    if (paramIDs[paramIndex] == -1)
                    {
                        isValidCommand = false;

                        if (!tolerant)
                        {
                            reply = paramNames[paramIndex] + " is not a valid parameter";
                        }
                    }
                }
            }

            if (isValidCommand)
            {
                // In tolerant mode the output goes to the stream as XML and reply stays empty;
                // otherwise the text report is returned in reply.
                if (tolerant)
                {
                    WriteXmlReport(systemID, paramNames, paramIDs, from, to, stream, splitTimeSeconds);
                }
                else
                {
                    BuildTextReport(systemID, paramNames, paramIDs, from, to, out reply);
                }
            }

            paramNames.Clear();
        }

        /// <summary>
        /// Merges one time-ordered result set per parameter into CSV rows: a header of names, then
        /// rows of local time followed by one cell per parameter. Each row is printed at the
        /// earliest pending timestamp. A parameter with a sample at that time prints it and
        /// advances; the others repeat their last value. For example, A at 10:00 and 10:02 with B
        /// at 10:01 gives rows at 10:00, 10:01 and 10:02.
        /// </summary>
        private void BuildTextReport(int systemID, List<string> paramNames, int[] paramIDs, DateTime from, DateTime to, out string reply)
        {
            StringBuilder stringBuilder = new StringBuilder();

            // Send header
            foreach (string param in paramNames)
            {
                // The header starts each name with a comma, leaving the first cell empty above the
                // timestamp column.
                stringBuilder.Append("," + param);

                if (param == "*")
                {
                    stringBuilder.Append(" (all)");
                }
            }

            stringBuilder.Append("\r\n");

            SqlCeResultSet[] results = new SqlCeResultSet[paramNames.Count];

            List<SqlCeParameter> args = new List<SqlCeParameter>();

            for (int paramIndex = 0; paramIndex < paramNames.Count; paramIndex++ )
            {
                args.Clear();
                args.Add(new SqlCeParameter("FROM", from));
                args.Add(new SqlCeParameter("TO", to));

                // The query uses a {0} placeholder for the table name. Each parameter gets its own
                // cursor, and the cursors stay open until the end of the method.
                results[paramIndex] = ReadData(systemID, paramIDs[paramIndex], "SELECT [DataTimestamp], [ValueReal], [ValueString] FROM {0} WHERE [DataTimestamp] >= ? AND [DataTimestamp] <= ? ORDER BY [DataTimestamp] ASC", args);
            }

            DateTime[] times = new DateTime[paramNames.Count];
            // Year 9999 is the sentinel for "no timestamp yet", both here and for next below.
            DateTime now = new DateTime( 9999, 1, 1 );
            string[] values = new string[paramNames.Count];
            string[] directvalues = new string[paramNames.Count];
            bool[] valid = new bool[paramNames.Count];

            // Reads the first row of each cursor. valid marks cursors that still have a pending
            // row, and now becomes the earliest first timestamp across all parameters.
            for (int paramIndex = 0; paramIndex < paramNames.Count; paramIndex++)
            {
                if (results[paramIndex].Read())
                {
                    valid[paramIndex] = true;

                    times[paramIndex] = results[paramIndex].GetDateTime(0);

                    if (!results[paramIndex].IsDBNull(1))
                    {
                        // The "R" round-trip format prints the float so that it parses back to the
                        // same value.
                        values[paramIndex] = results[paramIndex].GetFloat(1).ToString("R");
                    }
                    else if (!results[paramIndex].IsDBNull(2))
                    {
                        // ValueString holds a string ID, which GetString turns back into text.
                        values[paramIndex] = this.GetString(results[paramIndex].GetInt32(2));
                    }

                    if (times[paramIndex] < now)
                    {
                        now = times[paramIndex];
                    }
                }
                else
                {
                    valid[paramIndex] = false;
                }

                directvalues[paramIndex] = values[paramIndex];
            }

            // A parameter with no rows inside the window takes its most recent value at or before
            // from, so it still has something to carry forward. If no parameter had any row in the
            // window, that older row's time becomes the single row printed.
            for (int paramIndex = 0; paramIndex < paramNames.Count; paramIndex++)
            {
                if (!valid[paramIndex])
                {
                    if (paramNames[paramIndex] != "*")
                    {
                        args.Clear();
                        args.Add(new SqlCeParameter("TO", from));
                        SqlCeResultSet readResult = ReadData(systemID, paramIDs[paramIndex], "SELECT [DataTimestamp], [ValueReal], [ValueString] FROM {0} WHERE [DataTimestamp] <= ? ORDER BY [DataTimestamp] DESC", args);

                        if (readResult.Read())
                        {
                            if (!readResult.IsDBNull(1))
                            {
                                directvalues[paramIndex] = readResult.GetFloat(1).ToString("R");
                            }
                            else if (!readResult.IsDBNull(2))
                            {
                                directvalues[paramIndex] = this.GetString(readResult.GetInt32(2));
                            }

                            // Only the first such fallback can set now, and the cursor stays
                            // invalid, so this value is printed through directvalues rather than
                            // by advancing.
                            if (now.Year == 9999)
                            {
                                times[paramIndex] = readResult.GetDateTime(0);
                                values[paramIndex] = directvalues[paramIndex];
                                now = times[paramIndex];
                            }
                        }

                        readResult.Close();
                        readResult.Dispose();
                    }
                }
            }

            if (now.Year != 9999) 
            {
                bool moreValues = true;

                while (moreValues)
                {
                    // ToLocalTime treats a timestamp whose Kind is not Local as UTC when
                    // converting it.
                    stringBuilder.Append(now.ToLocalTime().ToString());

				    DateTime next = new DateTime( 9999, 1, 1 );

				    for (int i = 0; i < paramNames.Count; i++)
				    {
                        stringBuilder.Append(",");

					    if (valid[i])
					    {
						    // A cursor at the current row time prints its value and is advanced.
						    // When it runs out of rows, it is marked invalid but keeps its last
						    // value in directvalues.
						    if (times[i] == now )
						    {
                                stringBuilder.Append(values[i]);

							    directvalues[i] = values[i];

							    if (results[i].Read())
							    {
								    times[i] = results[i].GetDateTime(0);

									if (!results[i].IsDBNull(1))
								    {
										values[i] = results[i].GetFloat(1).ToString("R");
								    }
								    else if (!results[i].IsDBNull(2))
								    {
									    values[i] = this.GetString(results[i].GetInt32(2));
								    }
							    }
							    else
							    {
								    valid[i] = false;
							    }
						    }
                            else
                            {
                                // A parameter without a sample at this time repeats its last
                                // printed value. A "*" column prints an empty cell instead.
                                if (paramNames[i] != "*")
                                {
                                    stringBuilder.Append(directvalues[i]);
                                }
                            }

						    // next is the earliest pending timestamp that is not before now,
						    // including the row just read from an advanced cursor.
						    if ( valid[i] && times[i] >= now && times[i] < next)
						    {
							    next = times[i];
						    }
					    }
					    else if (directvalues[i] != null)
					    {
                            if (paramNames[i] != "*")
                            {
                                stringBuilder.Append(directvalues[i]);
                            }
                        }
				    }

                    stringBuilder.Append("\r\n");

				    now = next;

				    moreValues = false;

				    // Output continues while any cursor still has a pending row.
				    for (int i = 0; !moreValues && i < paramNames.Count; i++)
				    {
					    moreValues = valid[i];
				    }
                }
            }
            else
            {
                stringBuilder.Append("No data found");
            }

            foreach (SqlCeResultSet result in results)
            {
                result.Close();
                result.Dispose();
            }

            args.Clear();

            reply = stringBuilder.ToString();
        }

        /// <summary>
        /// Streams "&lt;data&gt;" followed by one XML fragment per chunk of at most 100 samples for
        /// each parameter, each fragment ending in CRLF. It then writes "&lt;data&gt;" again and a
        /// closing dataset in the namespace "end", carrying the to time. A parameter whose rows run
        /// out exactly at a multiple of 100 gets one extra fragment with no samples: 200 rows give
        /// 100, 100, 0, while 250 give 100, 100, 50.
        /// </summary>
        private void WriteXmlReport(int systemID, List<string> paramNames, int[] paramIDs, DateTime from, DateTime to, Stream stream, int splitTimeSeconds)
        {
            int paramNo = paramNames.Count;

            XmlWriterSettings settings = new XmlWriterSettings();
            // With no byte-order mark and OmitXmlDeclaration set, each fragment begins directly
            // with its element, so fragments follow one another cleanly in the stream. CloseOutput
            // stays at its default of false, so closing each XmlWriter leaves the stream open.
            settings.Encoding = new UTF8Encoding(false);

            bool omitXmlDecl = true;

            settings.OmitXmlDeclaration = omitXmlDecl;

            WriteAsciiBytes(stream, "<data>");

            for (int paramIndex = 0; paramIndex < paramNo; paramIndex++)
            {
                List<SqlCeParameter> args = new List<SqlCeParameter>();
                args.Add(new SqlCeParameter("FROM", from));
                args.Add(new SqlCeParameter("TO", to));

                SqlCeResultSet results = ReadData(systemID, paramIDs[paramIndex], "SELECT [DataTimestamp], [ValueReal], [ValueString] FROM {0} WHERE [DataTimestamp] >= ? AND [DataTimestamp] <= ? ORDER BY [DataTimestamp] ASC", args);

                int samples = 0;

                bool haveResult = true;

                while (haveResult)
                {
                    // A fresh XmlWriter is created for each chunk, so every chunk is a complete
                    // document of its own.
                    XmlWriter xmlWriter = XmlWriter.Create(stream, settings);

                    xmlWriter.WriteStartDocument();

                    xmlWriter.WriteStartElement("dataset");

                    xmlWriter.WriteElementString("param", paramNames[paramIndex]);

                    samples = 0;

                    while (haveResult && samples < 100)
                    {
                        if (results.Read())
                        {
                            DateTime time = results.GetDateTime(0);

                            // The time is sent as whole seconds since year 1. D10 pads to at least
                            // ten digits; present-day dates produce eleven.
                            xmlWriter.WriteElementString("time", (time.Ticks / TimeSpan.TicksPerSecond).ToString("D10"));

                            if (!results.IsDBNull(1))
                            {
                                // The float is sent as its raw IEEE-754 bit pattern in unsigned
                                // decimal; for example, 1.0f is 0x3F800000, sent as "1065353216".
                                uint valueFloat = BitConverter.ToUInt32(BitConverter.GetBytes(results.GetFloat(1)), 0);
                                xmlWriter.WriteElementString("value", valueFloat.ToString("D10"));
                            }
                            else if (!results.IsDBNull(2))
                            {
                                string valueString = this.GetString(results.GetInt32(2));
                                // Leading \x01 characters are removed from string values before
                                // they are written.
                                xmlWriter.WriteElementString("value", valueString.TrimStart(new char[] { '\x01' }));
                            }

                            samples++;
                        }
                        else
                        {
                            haveResult = false;
                        }
                    }

                    xmlWriter.WriteEndElement();

                    xmlWriter.WriteEndDocument();

                    xmlWriter.Close();

                    WriteAsciiBytes(stream, "\r\n");

                    if ( splitTimeSeconds != 0 )
                    {
                        // Pauses the calling thread after every chunk, including the last chunk of
                        // each parameter.
                        System.Threading.Thread.Sleep(splitTimeSeconds * 1000);
                    }
                }

                results.Close();
                results.Dispose();

                args.Clear();
            }

            WriteAsciiBytes(stream, "<data>");

            XmlWriter xmlWriterFinal = XmlWriter.Create(stream, settings);

            xmlWriterFinal.WriteStartDocument();

            // With a namespace but no prefix, this writes <dataset xmlns="end">, which marks the
            // end of the report.
            xmlWriterFinal.WriteStartElement("dataset", "end");

            xmlWriterFinal.WriteElementString("time", (to.Ticks / TimeSpan.TicksPerSecond).ToString("D10"));

            xmlWriterFinal.WriteEndElement();

            xmlWriterFinal.WriteEndDocument();

            xmlWriterFinal.Close();

            WriteAsciiBytes(stream, "\r\n");
        }

        /// <summary>
        /// Writes each character's low eight bits as one byte, which matches the text only for
        /// ASCII. IOExceptions are swallowed; any other exception propagates.
        /// </summary>
        private void WriteAsciiBytes(Stream stream, string message)
        {
            byte[] msg = new byte[message.Length];
            int j = 0;

            foreach (char c in message)
            {
                msg[j++] = (byte)c;
            }

            try
            {
                stream.Write(msg, 0, message.Length);
            }
            catch (IOException)
            {
                return;
            }
        }

        /// <summary>
        /// Holds syncRoot for the whole operation and closes the connection. It then renames the
        /// database file to a fresh backup name, compacts that backup into a new file at the
        /// original name, and deletes the backup. A connection to fileName is always reopened
        /// afterwards. Returns false if any step inside the inner try fails.
        /// </summary>
        public bool Compact()
        {
            bool ok = true;

            compactState = CompactState.Locking;

            if (statusHandler != null)
            {
                statusHandler("Locking database");
            }

			object temp = this.syncRoot;

	        System.Threading.Monitor.Enter(temp);

			try
			{
				connection.Close();
				connection.Dispose();

				try
				{
					lock (currentPath)
					{
						// currentPath becomes the backup name, which the file is moved to and
						// whose size CompactProgress compares against.
						currentPath = GenerateBackupName();
					}
					// The move succeeds because GenerateBackupName returns a name with no existing
					// file.
					System.IO.File.Move(fileName, currentPath);

					compactState = CompactState.Started;

					SqlCeEngine sqlEngine = new SqlCeEngine(@"Data Source=" + currentPath + @";Password=DB_PASSWORD");
					// SqlCeEngine.Compact reads the source named in the engine's connection
					// string, here the backup, and writes the compacted database to the
					// destination given as its argument.
					sqlEngine.Compact(@"Data Source=" + fileName);
					sqlEngine.Dispose();

					lock (currentPath)
					{
					    // The state becomes Copied before the backup is deleted, so progress reads
					    // 100 rather than dividing by a missing file.
					    compactState = CompactState.Copied;

					    System.IO.File.Delete(currentPath);
					}

					if (statusHandler != null)
					{
						statusHandler("Database compacted");
					}
				}
				catch (Exception)
				{
					ok = false;

					// A restore happens only if the move had already taken place. A failure during
					// the move leaves the state at Locking and the original file in place.
					if (compactState == CompactState.Started)
					{
						lock (currentPath)
						{
							compactState = CompactState.Locking;

							// Any partly written compacted file is removed so the backup can be
							// moved back to the original name.
							if (System.IO.File.Exists(fileName))
							{
								System.IO.File.Delete(fileName);
							}

							System.IO.File.Move(currentPath, fileName);
						}
					}
				}

				// The connection is reopened whether or not compaction succeeded. If this throws,
				// the finally block still releases syncRoot.
				connection = new SqlCeConnection(@"Data Source=" + fileName + @";Password=DB_PASSWORD");
				connection.Open();

				// Optimise the connection
				SqlCeCommand sqlCommand = connection.CreateCommand();
				sqlCommand.CommandText = "PRAGMA Synchronous=OFF";
				sqlCommand.ExecuteNonQuery();
				sqlCommand.Dispose();
			}
			finally
			{
				System.Threading.Monitor.Exit( temp );
			}

            return ok;
        }

        /// <summary>
        /// Reports 0 while the state is Locking, 100 once it is Copied, and while Started the
        /// compacted file's size as a percentage of the backup's size. For example, a 30 MB backup
        /// with 12 MB written reports 40.
        /// </summary>
        public int CompactProgress() 
        {
            int percentageDone = 0;

            switch (compactState)
            {
                case CompactState.Locking: break;
                case CompactState.Started:
                    {
                        lock (currentPath)
                        {
                            // The state and both files are checked again inside the lock because
                            // Compact may have moved on after the switch read compactState.
                            if (compactState == CompactState.Started && System.IO.File.Exists(currentPath) && System.IO.File.Exists(fileName))
                            {
                                long oldSize = new System.IO.FileInfo(currentPath).Length;
                                long newSize = new System.IO.FileInfo(fileName).Length;

                                percentageDone = (int)(newSize * 100 / oldSize);
                            }
                            else if (compactState == CompactState.Copied)
                            {
                                percentageDone = 100;
                            }
                        }
                    }
                    break;
                case CompactState.Copied: percentageDone = 100; break;
            }

            return percentageDone;
        }

	    /// <summary>
	    /// Copies the live database file to a fresh date-stamped name without closing the
	    /// connection. Any exception gives false, and backupFilename may already hold the name when
	    /// the copy fails.
	    /// </summary>
	    public bool Backup(out string backupFilename)
	    {
		    bool backedUp = true;

			backupFilename = "";

			try
			{
				backupFilename = GenerateBackupName();
				System.IO.File.Copy(fileName, backupFilename );
			}
			catch (Exception)
			{
				backedUp = false;
			}

		    return backedUp;
	    }

	    /// <summary>
	    /// Drops the last four characters of fileName, which usually removes an extension such as
	    /// ".sdf", then appends "-" and today's date as yyyyMMdd. From the second attempt on it
	    /// also adds "-1", "-2" and so on, and finally ".back". It returns the first name with no
	    /// existing file, so "log.sdf" gives "log-&lt;yyyyMMdd&gt;.back", then
	    /// "log-&lt;yyyyMMdd&gt;-1.back". A fileName shorter than four characters makes Substring
	    /// throw.
	    /// </summary>
	    private string GenerateBackupName()
	    {
		    string tempFile = "";

		    bool found = false;

		    for ( int i = 0; !found; i++)
		    {
			    // The date is read again on each attempt, so a search that runs past midnight
			    // switches to the new date.
			    DateTime now = DateTime.Now;
			    tempFile = fileName.Substring(0, fileName.Length - 4);

			    tempFile += "-";
			    tempFile += now.ToString("yyyyMMdd");

			    if ( i > 0 )
			    {
			        tempFile += "-";
				    tempFile += i.ToString();
			    }

				tempFile += ".back";

				found = !System.IO.File.Exists( tempFile );
		    }

		    return tempFile;
	    }
    }
}
