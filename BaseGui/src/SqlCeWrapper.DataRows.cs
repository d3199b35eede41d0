#region Using directives
using System;
using System.Data.SqlServerCe;
using System.Collections.Generic;
using System.Threading;

#endregion//Using directives

namespace BaseGui
{
	/// <summary>
	/// Wrapper around a SQL CE database file
	/// </summary>
	public partial class SqlCeWrapper
	{
        #region deleteData & related functions

        /// <summary>
        /// Delete data from the database
        /// </summary>
        /// <param name="systemID">Monitoring system/boat ID</param>
        /// <param name="paramID">dataType/parameter ID</param>
        /// <param name="sqlOptions">sql filter string after "WHERE" or after "AND" if dataType has timestamp IN tableName"</param>
        /// <param name="parameters">parameters for the optional string (always required if a parameter is specified)</param>
        public void DeleteData(int systemID, int paramID, string sqlOptions, List<SqlCeParameter> parameters)
        {
            // The rows are counted before deleting so the per-table deleted-row tally below can be
            // advanced by the right amount. Once the DELETE has run, that number can no longer be
            // found.
            int toDelete = CountData(systemID, paramID, sqlOptions, parameters);
            DeleteData(systemID, paramID, sqlOptions, parameters, toDelete);
        }

        /// <summary>
        /// Delete data from the database
        /// </summary>
        /// <param name="systemID">Monitoring system/boat ID</param>
        /// <param name="paramID">dataType/parameter ID</param>
        /// <param name="sqlOptions">sql filter string after "WHERE" or after "AND" if dataType has timestamp IN tableName"</param>
        /// <param name="parameters">parameters for the optional string (always required if a parameter is specified)</param>
        /// <param name="toDelete">number of rows to be deleted in advance if already known (return value from CountData)</param>
        public void DeleteData(int systemID, int paramID, string sqlOptions, List<SqlCeParameter> parameters, int toDelete)
            {
            // A systemID of -1 means there is no system, so nothing is deleted and no counts
            // change.
            if (systemID == -1)
            {
                return;
            }

            SqlCeCommand cmd = new SqlCeCommand();

            if (parameters != null)
            {
                foreach (SqlCeParameter parameter in parameters)
                {
                    // DateTime filter values are converted to UTC in place. The caller's
                    // SqlCeParameter objects are changed, not copies. Values that are already UTC
                    // are left as they are.
                    if (parameter.DbType == System.Data.DbType.DateTime)
                    {
                        DateTime date = (DateTime)parameter.Value;
                        if (date.Kind != DateTimeKind.Utc)
                        {
                            date = date.ToUniversalTime();
                        }
                        parameter.Value = date;
                    }
                }
            }

            bool multiData = HasDataTable(systemID, paramID);

            cmd.Parameters.Clear();

            string dataTable;
            // A parameter with its own table holds only that parameter's rows, so sqlOptions is
            // used alone as the WHERE clause. In the shared table, rows must also be restricted by
            // parameterID.
            if (multiData)
            {
                dataTable = DataTableName(systemID, paramID);
                cmd.CommandText = "DELETE FROM " + dataTable + " WHERE " + sqlOptions;
            }
            else
            {
                dataTable = DataTableName(systemID);
                cmd.CommandText = "DELETE FROM " + dataTable + " WHERE parameterID = @paramID";
                cmd.Parameters.Add("@paramID", paramID);

                if (sqlOptions.StartsWith("AND "))
                {
                    cmd.CommandText += " AND " + sqlOptions.Substring(4);
                }
                else
                {
                    cmd.CommandText += " AND " + sqlOptions;
                }
            }

            if (parameters != null)
            {
                foreach (SqlCeParameter parameter in parameters)
                {
                    cmd.Parameters.Add(parameter);
                }
            }

            // The DELETE runs before the tally is advanced. If it throws, the in-memory count
            // stays unchanged.
            ExecuteScalar(cmd);  //execute DELETE cmd

            if (multiData)
            {
                // Deleted rows are added up in memory and written to dataRows only when they have
                // grown by at least 1,000 since the last write. For example, if 2,000 was last
                // stored and the tally reaches 3,050, the tally is written and 3,050 becomes the
                // new stored mark. Below that, the stored value lags behind.
                this.deletedRowCounts[dataTable] = this.deletedRowCounts[dataTable] + toDelete;

                //update the stored count every 1,000 rows
                if ((this.deletedRowCounts[dataTable] - cacheEntries[dataTable].SecondId) >= 1000)
                {
                    cmd.CommandText = "UPDATE dataRows SET [rows] = @rows WHERE [tableName] = @tableName";
                    cmd.Parameters.Clear();
                    cmd.Parameters.Add("@rows", this.deletedRowCounts[dataTable]);
                    cmd.Parameters.Add("@tableName", cacheEntries[dataTable].FirstId);

                    ExecuteNonQuery(cmd);

                    // Record the value just stored so the next 1,000-row step is measured from it.
                    cacheEntries[dataTable].SecondId = deletedRowCounts[dataTable];
                }
            }

            // cmd is also reused for the UPDATE above, so it is disposed only after both
            // statements.
            cmd.Dispose();
            }

		#endregion//deleteData & related functions


		/// <summary>
		/// Get a series of time stamps at 1 second intervals - used for drawing track/time graphs with null data included
		/// </summary>
		/// <param name="systemID">Monitoring system/boat ID</param>
		/// <param name="productID">Data type (product ID)</param>
		/// <param name="fromDate">Start datetime</param>
		/// <param name="toDate">End date</param>
		/// <param name="earliest">returned earliest datetime</param>
		/// <param name="mostRecent">returned latest datetime</param>
		/// <returns>sorted List of times, which are unique</returns>
		public List<DateTime> GetTimeStamps(int systemID, Products productID, DateTime fromDate, DateTime toDate, out DateTime earliest, out DateTime mostRecent,
            bool firstOnly = false, bool limitCpu = false)
			{
			// Passing true with no way to clear it means this overload always runs to completion.
			bool run = true;
			return GetTimeStamps(ref run, systemID, productID, fromDate, toDate, 0.0, out earliest, out mostRecent, firstOnly, limitCpu);
			}


		/// <summary>
		/// Get a series of time stamps at 1 second intervals with a minimum time period between them
		/// </summary>
		/// <param name="systemID">Monitoring system/boat ID</param>
		/// <param name="productID">Data type (product ID)</param>
		/// <param name="fromDate">Start datetime</param>
		/// <param name="toDate">End date</param>
		/// <param name="period">The minimum time period in seconds between each result</param>
		/// <param name="earliest">returned earliest datetime</param>
		/// <param name="mostRecent">returned latest datetime</param>
		/// <returns>sorted List of times, which are unique</returns>
		public List<DateTime> GetTimeStamps(int systemID, Products productID, DateTime fromDate, DateTime toDate, double period, out DateTime earliest, out DateTime mostRecent)
			{
			bool run = true;
			return GetTimeStamps(ref run, systemID, productID, fromDate, toDate, period, out earliest, out mostRecent);
			}


		/// <summary>
		/// Get a series of time stamps at a set time interval
		/// </summary>
		/// <param name="run">switch to exit prematurely</param>
		/// <param name="systemID">Monitoring system/boat ID</param>
		/// <param name="productID">Data type (product ID)</param>
		/// <param name="fromDate">Start datetime</param>
		/// <param name="toDate">End date</param>
		/// <param name="period">The minimum time period in seconds between each result</param>
		/// <param name="earliest">returned earliest datetime</param>
		/// <param name="mostRecent">returned latest datetime</param>
		/// <param name="firstOnly">if true, only the first time stamp we find will be returned (useful to get the earliest time - after ordering the times ascending)</param>
		/// <param name="limitCpu">set to true to enable a 1ms sleep after each result - reduces throughput by 10x (default false - disable for performance)</param>
		/// <returns>List of times, which are unique</returns>
		public List<DateTime> GetTimeStamps(ref bool run, int systemID, Products productID, DateTime fromDate, DateTime toDate, double period, out DateTime earliest, out DateTime mostRecent, bool firstOnly = false,
            bool limitCpu = false)
			{
			SqlCeCommand cmd = new SqlCeCommand();

			List<int> paramIDs = new List<int>();
			cmd.CommandText = "SELECT [parameterID] FROM [parameters] WHERE [productID] = @productID";
			cmd.Parameters.Clear();
			cmd.Parameters.Add("@productID", (int)productID);
			SqlCeResultSet rsa = ExecuteReader(cmd);
			cmd.Parameters.Clear();
			// mostRecent must be assigned before the out call below. The inner overload always
			// overwrites it.
			mostRecent = new DateTime(0);
			while (rsa.Read())
				{
				paramIDs.Add(rsa.GetInt32(0));
				}
			rsa.Close();
			rsa.Dispose();

			cmd.Dispose();

			// An empty paramIDs list, meaning the product has no parameters, produces an empty
			// list and 1900-01-01 for both out dates.
			List<DateTime> times = GetTimeStamps(ref run, systemID, productID, fromDate, toDate, period, out earliest, out mostRecent, paramIDs, firstOnly, limitCpu);
			paramIDs.Clear();

			return times;
			}


		/// <summary>
		/// Get a series of time stamps at 1 second intervals with a minimum time period between them
		/// </summary>
		/// <param name="systemID">Monitoring system/boat ID</param>
		/// <param name="productID">Data type (product ID)</param>
		/// <param name="fromDate">Start datetime</param>
		/// <param name="toDate">End date</param>
		/// <param name="period">The minimum time period in seconds between each result</param>
		/// <param name="earliest">returned earliest datetime</param>
		/// <param name="mostRecent">returned latest datetime</param>
		/// <param name="paramIDs">paramter / datatable ID list of the params to scan</param>
		/// <returns>sorted List of times, which are unique</returns>
		public List<DateTime> GetTimeStamps(int systemID, Products productID, DateTime fromDate, DateTime toDate, double period, out DateTime earliest, out DateTime mostRecent, List<int> paramIDs)
			{
			bool run = true;
			return GetTimeStamps(ref run, systemID, productID, fromDate, toDate, period, out earliest, out mostRecent, paramIDs);
			}


		/// <summary>
		/// Get a series of time stamps at 1 second intervals with a minimum time period between them
		/// </summary>
		/// <param name="run">switch to exit prematurely</param>
		/// <param name="systemID">Monitoring system/boat ID</param>
		/// <param name="productID">Data type (product ID)</param>
		/// <param name="fromDate">Start datetime</param>
		/// <param name="toDate">End date</param>
		/// <param name="period">The minimum time period in seconds between each result</param>
		/// <param name="earliest">returned earliest datetime</param>
		/// <param name="mostRecent">returned latest datetime</param>
		/// <param name="paramIDs">paramter / datatable ID list of the params to scan</param>
		/// <param name="firstOnly">if true, only the first time stamp we find will be returned (useful to get the earliest time). Note that the times are not ordered</param>
		/// <param name="limitCpu">set to true to enable a 1ms sleep after each result - reduces throughput by 10x (default false - disable for performance)</param>
		/// <returns>List of times, which are unique</returns>
		public List<DateTime> GetTimeStamps(ref bool run, int systemID, Products productID, DateTime fromDate, DateTime toDate, double period, out DateTime earliest, out DateTime mostRecent, List<int> paramIDs, bool firstOnly = false,
            bool limitCpu = false)
			{
			// Keys stay sorted and unique, so timestamps from different parameters merge into a
			// single ascending list with no duplicates. The int value is unused.
			SortedDictionary<DateTime, int> sortedTimes = new SortedDictionary<DateTime, int>(); //use sorted dictionary as keys are automatically sorted and it makes us unique

			DateTime lastData;

			//lock whole database as we need 100% consistency - only allow 1 read at a time
			foreach (int paramID in paramIDs)
				{
				// run is checked once per parameter and again for every row below. Clearing it
				// returns whatever has been collected so far. With firstOnly, the scan stops as
				// soon as one timestamp has been kept.
				if((!run) || (firstOnly && sortedTimes.Count > 0))
					break;

				// Each parameter's query and read happen inside the lock, so only one read runs at
				// a time. The lock is released between parameters.
				lock (syncRoot)
					{
					// lastUsed is reset for each parameter, so the period spacing applies only
					// within one parameter's rows. The first row of every later parameter is
					// compared against 1900 and is kept unless the same timestamp is already
					// present.
					DateTime lastUsed = new DateTime(1900, 1, 1);

					List<SqlCeParameter> geParams = new List<SqlCeParameter>();
					geParams.Add(new SqlCeParameter("@fromDate", fromDate));
					geParams.Add(new SqlCeParameter("@toDate", toDate));

					if(limitCpu)
						Thread.Sleep(1); //need to limit CPU load or overall speed will be crap

					// ReadData replaces [TABLE] with the right data table. The bounds are
					// inclusive at both ends. The ascending order is what makes the period spacing
					// work.
					SqlCeResultSet rs = ReadData(systemID, paramID, "SELECT [timeStamp] FROM [TABLE] WHERE ([timeStamp] >= @fromDate) AND ([timeStamp] <= @toDate) ORDER BY [timeStamp] ASC", geParams);
					if (rs != null)
						{
						// With firstOnly, this stops after one kept timestamp. Because of the
						// ascending order, that is the earliest match of the first parameter that
						// has any rows in range.
						while (rs.Read() && run && (!firstOnly || sortedTimes.Count == 0))
							{
							lastData = rs.GetDateTime(0);

							if (sortedTimes.Count == 0)
								{
								sortedTimes.Add(lastData, 1);
								lastUsed = lastData;
								}
							else if (((lastData - lastUsed).TotalSeconds >= period) && !sortedTimes.ContainsKey(lastData))
								{
								sortedTimes.Add(lastData, 1);
								lastUsed = lastData;
								}
							}
						
						rs.Close();
						rs.Dispose();
						}

                    geParams.Clear();
				    }
				}

			List<DateTime> times = new List<DateTime>();
			foreach (KeyValuePair<DateTime, int> kvp in sortedTimes)
				{
				times.Add(kvp.Key);
				}

			sortedTimes.Clear();

			// The list is sorted, so its first and last entries are the earliest and latest times
			// kept.
			if (times.Count > 0)
				{
				earliest = times[0];
				mostRecent = times[times.Count - 1];
				}
			else
				{
				// With no rows, both out dates are 1900-01-01.
				earliest = new DateTime(1900, 1, 1);
				mostRecent = new DateTime(1900, 1, 1);
				}

			return times;
			}


		/// <summary>
		/// Count number of rows in the database over a certain time period
		/// </summary>
		/// <param name="systemID">Monitoring system/boat ID</param>
		/// <param name="productID">Data type (product ID)</param>
		/// <param name="fromDate">Start datetime</param>
		/// <param name="toDate">End date</param>
		/// <param name="earliest">earliest row found</param>
		/// <param name="mostRecent">most recent row found</param>
		/// <returns>number of rows found</returns>
		public int CountDataRows(int systemID, Products productID, DateTime fromDate, DateTime toDate, out DateTime earliest, out DateTime mostRecent)
			{
			bool run = true;
			return CountDataRows(ref run, systemID, productID, fromDate, toDate, 0, out earliest, out mostRecent);
			}


		/// <summary>
		/// Count number of rows in the database over a certain time period
		/// </summary>
		/// <param name="run">switch to exit prematurely if needed</param>
		/// <param name="systemID">Monitoring system/boat ID</param>
		/// <param name="productID">Data type (product ID)</param>
		/// <param name="fromDate">Start datetime</param>
		/// <param name="toDate">End date</param>
		/// <param name="earliest">earliest row found</param>
		/// <param name="mostRecent">most recent row found</param>
		/// <returns>number of rows found</returns>
		public int CountDataRows(ref bool run, int systemID, Products productID, DateTime fromDate, DateTime toDate, out DateTime earliest, out DateTime mostRecent)
			{
			return CountDataRows(ref run, systemID, productID, fromDate, toDate, 0, out earliest, out mostRecent);
			}


		/// <summary>
		/// Count number of rows in the database over a certain time period
		/// </summary>
		/// <param name="systemID">Monitoring system/boat ID</param>
		/// <param name="productID">Data type (product ID)</param>
		/// <param name="fromDate">Start datetime</param>
		/// <param name="toDate">End date</param>
		/// <param name="period">The minimum time period in seconds between each result</param>
		/// <param name="earliest">earliest row found</param>
		/// <param name="mostRecent">most recent row found</param>
		/// <returns>number of rows found</returns>
		public int CountDataRows(int systemID, Products productID, DateTime fromDate, DateTime toDate, int period, out DateTime earliest, out DateTime mostRecent)
			{
			bool run = true;
			return CountDataRows(ref run, systemID, productID, fromDate, toDate, period, out earliest, out mostRecent);
			}


        /// <summary>
        /// Count number of rows in the database over a certain time period
        /// </summary>
        /// <param name="run">switch to exit prematurely</param>
        /// <param name="systemID">Monitoring system/boat ID</param>
        /// <param name="productID">Data type (product ID)</param>
        /// <param name="fromDate">Start datetime</param>
        /// <param name="toDate">End date</param>
        /// <param name="period">The minimum time period in seconds between each result</param>
        /// <param name="earliest">earliest row found</param>
        /// <param name="mostRecent">most recent row found</param>
        /// <returns>number of rows found</returns>
        public int CountDataRows(ref bool run, int systemID, Products productID, DateTime fromDate, DateTime toDate, int period, out DateTime earliest, out DateTime mostRecent)
			{
			int count = 0;

			// The count is the number of distinct kept timestamps across all parameters, not the
			// raw number of rows.
			if (systemID != -1)
				{
				count = GetTimeStamps(ref run, systemID, productID, fromDate, toDate, period, out earliest, out mostRecent).Count;
				}
			else
				{
				// For systemID -1, nothing is queried. The count is 0 and both out dates are the
				// current local time.
				earliest = DateTime.Now;
				mostRecent = DateTime.Now;
				}

			return count;
			}


        /// <summary>
        /// Count number of rows in the database over a certain time period
        /// </summary>
        /// <param name="run">switch to exit prematurely</param>
        /// <param name="systemID">Monitoring system/boat ID</param>
        /// <param name="productID">Data type (product ID)</param>
        /// <param name="fromDate">Start datetime</param>
        /// <param name="toDate">End date</param>
        /// <param name="period">The minimum time period in seconds between each result</param>
        /// <param name="earliest">earliest row found</param>
        /// <param name="mostRecent">most recent row found</param>
        /// <param name="paramIDs">paramter / datatable ID list of the params to scan</param>
        /// <returns>number of rows found</returns>
        public int CountDataRows(ref bool run, int systemID, Products productID, DateTime fromDate, DateTime toDate, int period, out DateTime earliest, out DateTime mostRecent, List<int> paramIDs)
			{
			int count = 0;

			if (systemID != -1)
				{
				count = GetTimeStamps(ref run, systemID, productID, fromDate, toDate, period, out earliest, out mostRecent, paramIDs).Count;
				}
			else
				{
				earliest = DateTime.Now;
				mostRecent = DateTime.Now;
				}

			return count;
			}


		/// <summary>
		/// Get latest timestamp in database (uses latest data cache)
		/// </summary>
		/// <param name="productID">Data type (product ID)</param>
		/// <param name="systemID">Monitoring system/boat ID</param>
		/// <returns>Latest timestamp, or year 1900 if no data found</returns>
		public DateTime MostRecentData(Products productID, int systemID)
			{
			DateTime latest = new DateTime(1900, 1, 1);

			lock (syncRoot)
				{
				// When the latest-data cache has entries for this system, every cached parameter
				// of the system is used and productID is ignored. Only when the system is missing
				// from the cache is the database queried per product parameter.
				if (latestDataBySystem.ContainsKey(systemID))
				{
					foreach (LatestData data in latestDataBySystem[systemID].Values)
					{
						// Timestamps in year 2079 or later are never returned as the latest value.
						if(data.lastTimeStamp > latest && data.lastTimeStamp.Year < 2079)
						{
							latest = data.lastTimeStamp;
						}
					}
				}
				else
				{
					SqlCeCommand cmd = new SqlCeCommand();

					cmd.CommandText = "SELECT [parameterID] FROM [Parameters] WHERE [productID] = @productID";
					cmd.Parameters.Clear();
					cmd.Parameters.Add("@productID", (int)productID);

					SqlCeResultSet rs = ExecuteReader(cmd);

					while (rs.Read())
					{
						int paramID = rs.GetInt32(0);

						SqlCeResultSet rsb = ReadData(systemID, paramID, "SELECT MAX([timeStamp]) FROM [TABLE]", null);
						if (rsb != null)
						{
							// MAX over an empty table returns one NULL row. The IsDBNull check
							// skips it.
							if (rsb.Read() && !rsb.IsDBNull(0))
							{
								DateTime timeStamp = rsb.GetDateTime(0);
								if (timeStamp > latest && timeStamp.Year < 2079)
								{
									latest = timeStamp;
								}
							}
							rsb.Close();
							rsb.Dispose();
						}
					}
					rs.Close();
					rs.Dispose();

					cmd.Dispose();
				}
				}

			// Returns 1900-01-01 when nothing qualifies.
			return latest;
			}


		/// <summary>
		/// Get earliest timestamp in database
		/// </summary>
		/// <param name="productID">Data type (product ID)</param>
		/// <param name="systemID">Monitoring system/boat ID</param>
		/// <returns>Earliest timestamp</returns>
		public DateTime EarliestData(Products productID, int systemID)
			{
			// The search starts from the current time, so if no rows exist, or all of them are
			// later than now, the result is the current time.
			DateTime earliest = DateTime.Now;

			SqlCeCommand cmd = new SqlCeCommand();

			cmd.CommandText = "SELECT [parameterID] FROM [Parameters] WHERE [productID] = @productID";
			cmd.Parameters.Clear();
			cmd.Parameters.Add("@productID", (int)productID);

			SqlCeResultSet rs = ExecuteReader(cmd);

			while (rs.Read())
				{
				int paramID = rs.GetInt32(0);

				SqlCeResultSet rsb = ReadData(systemID, paramID, "SELECT MIN([timeStamp]) FROM [TABLE]", null);
				if (rsb != null)
					{
					if (rsb.Read() && !rsb.IsDBNull(0))
						{
						DateTime timeStamp = rsb.GetDateTime(0);

						// As in MostRecentData, timestamps in year 2079 or later are ignored.
						if (timeStamp < earliest && timeStamp.Year < 2079)
							{
							earliest = timeStamp;
							}
						}
					rsb.Close();
					rsb.Dispose();
					}
				}

			rs.Close();
			rs.Dispose();

			cmd.Dispose();

			return earliest;
			}


        /// <summary>
        /// Delete a single data point
        /// </summary>
        /// <param name="systemID">Monitoring system/boat ID</param>
        /// <param name="paramID">dataType/parameter ID</param>
        /// <param name="timeStamp">timestamp for the exact data row</param>
		public void DeleteData(int systemID, int paramID, DateTime timeStamp)
			{
			SqlCeCommand cmd = new SqlCeCommand();

			bool multiData = HasDataTable(systemID, paramID);

			// In the shared table, the row is identified by both timestamp and parameterID. In a
			// per-parameter table, the timestamp alone is enough.
			if (!multiData)
				{
				cmd.CommandText = "DELETE FROM " + DataTableName(systemID) + " WHERE [timeStamp] = @timeStamp AND parameterID = @paramID";
				cmd.Parameters.Clear();
				cmd.Parameters.Add("@timeStamp", timeStamp);
				cmd.Parameters.Add("@paramID", paramID);

				ExecuteNonQuery(cmd);
				}
			else
				{
				string SQLTableName = DataTableName(systemID, paramID);
				cmd.CommandText = "DELETE FROM " + SQLTableName + " WHERE [timeStamp] = @timeStamp";
				cmd.Parameters.Clear();
				cmd.Parameters.Add("@timeStamp", timeStamp);

				ExecuteNonQuery(cmd);

				// This adds exactly one to the tally per call, whatever the number of rows the
				// DELETE removed. It is persisted on the same 1,000-row rule as the bulk delete.
				this.deletedRowCounts[SQLTableName]++;

				//update the stored count every 1,000 rows
				if ((this.deletedRowCounts[SQLTableName] - cacheEntries[SQLTableName].SecondId) >= 1000)
					{
					cmd.CommandText = "UPDATE dataRows SET [rows] = @rows WHERE [tableName] = @tableName";
					cmd.Parameters.Clear();
					cmd.Parameters.Add("@rows", this.deletedRowCounts[SQLTableName]);
					cmd.Parameters.Add("@tableName", cacheEntries[SQLTableName].FirstId);

					ExecuteNonQuery(cmd);

					cacheEntries[SQLTableName].SecondId = deletedRowCounts[SQLTableName];
					}
				}

			cmd.Dispose();
			}



		#region writeData & related functions

		/// <summary>
		/// Write numerical data to the database
		/// </summary>
		/// <param name="systemID">monitoring system/boat ID for this data</param>
		/// <param name="paramID">data type (parameter ID)</param>
		/// <param name="timeStamp">timestamp for this data</param>
		/// <param name="data">numerical data to be written</param>
		public void WriteData(int systemID, int paramID, DateTime timeStamp, float data)
			{
			WriteData(systemID, paramID, timeStamp, data, true, null, false);
			}


		/// <summary>
		/// Write string data to the database
		/// </summary>
		/// <param name="systemID">monitoring system/boat ID for this data</param>
		/// <param name="paramID">data type (parameter ID)</param>
		/// <param name="timeStamp">timestamp for this data</param>
		/// <param name="text">string data to be written</param>
		public void WriteData(int systemID, int paramID, DateTime timeStamp, string text)
			{
			// Text-only writes pass NaN with dataValid false, so the data column is left unset.
			WriteData(systemID, paramID, timeStamp, float.NaN, false, text, true);
			}


        /// <summary>
        /// Write data to the database
        /// </summary>
        /// <param name="systemID">monitoring system/boat ID for this data</param>
        /// <param name="paramID">data type (parameter ID)</param>
        /// <param name="timeStamp">timestamp for this data</param>
        /// <param name="data">numerical data to be written</param>
        /// <param name="dataValid">data is valid</param>
        /// <param name="text">string data to be written</param>
        /// <param name="textValid">string data is valid</param>
        public void WriteData(int systemID, int paramID, DateTime timeStamp, float data, bool dataValid, string text, bool textValid)
			{
			// textID stays -1 when there is no text. It is written only when textValid is true.
			int textID = -1;
			if (textValid)
				{
				textID = GetStringID(text);
				}

			WriteData(systemID, paramID, timeStamp, data, dataValid, textID, textValid);
			}


		/// <summary>
		/// Write data to the database
		/// </summary>
		/// <param name="systemID">monitoring system/boat ID for this data</param>
		/// <param name="paramID">data type (parameter ID)</param>
		/// <param name="timeStamp">timestamp for this data</param>
		/// <param name="data">numerical data to be written</param>
		/// <param name="dataValid">data is valid</param>
		/// <param name="textID">string data ID in the stringData table</param>
		/// <param name="textValid">string data ID is valid</param>
		public void WriteData(int systemID, int paramID, DateTime timeStamp, float data, bool dataValid, int textID, bool textValid)
			{
			SqlCeCommand cmd = new SqlCeCommand();

			bool multiData = HasDataTable(systemID, paramID);

			// moreData decides whether the new value goes into the per-parameter table. It becomes
			// true either because that table already exists or because the migration below has
			// just created it.
			bool moreData = multiData;

			if (!multiData)
				{
				string tableName = DataTableName(systemID, paramID);

				// The shared-table row count for each parameter is read from the database once,
				// then tracked in memory. Rows removed by other means are not reflected in it.
				if (!rowCountsByTable.ContainsKey(tableName))
					{
					cmd.CommandText = "SELECT COUNT(*) FROM " + DataTableName(systemID) + " WHERE parameterID = @paramID";
					cmd.Parameters.Clear();
					cmd.Parameters.Add("@paramID", paramID);
					object t = ExecuteScalar(cmd);
					int num = 0;
					if (t != null)
						{ num = (int)t; }
					rowCountsByTable.Add(tableName, num);
					}

				// Values stay in the shared table until the parameter reaches maxCacheSize rows
				// there. The write that reaches that limit triggers the move to the parameter's
				// own table.
				if (rowCountsByTable[tableName] < maxCacheSize)
					{
					cmd.Parameters.Clear();
					cmd.Parameters.Add("@timeStamp", timeStamp);
					cmd.Parameters.Add("@paramID", paramID);

					// Only the columns that are valid are inserted, so an invalid value is left
					// unset rather than written.
					if (textValid && dataValid)
						{
						cmd.CommandText = "INSERT INTO " + DataTableName(systemID) + " ([timeStamp], [parameterID], [data], [textID]) VALUES (@timeStamp, @paramID, @data, @textID)";
						cmd.Parameters.Add("@data", data);
						cmd.Parameters.Add("@textID", textID);
						}
					else if (textValid)
						{
						cmd.CommandText = "INSERT INTO " + DataTableName(systemID) + " ([timeStamp], [parameterID], [textID]) VALUES (@timeStamp, @paramID, @textID)";
						cmd.Parameters.Add("@textID", textID);
						}
					else
						{
						cmd.CommandText = "INSERT INTO " + DataTableName(systemID) + " ([timeStamp], [parameterID], [data]) VALUES (@timeStamp, @paramID, @data)";
						cmd.Parameters.Add("@data", data);
						}

					ExecuteNonQuerySafe(cmd);

					this.rowCountsByTable[tableName]++;
					}
				else
					{
					//switch to using a table per data granularity
					moreData = true;

					// The per-parameter table must exist before the copy below.
					CheckDataTableExists(systemID, paramID);

					//copy all existing data
					string tableName2 = DataTableName(systemID, paramID);

					cmd.CommandText = "INSERT INTO " + tableName2 + " ([timeStamp], [data], [textID]) SELECT [timeStamp], [data], [textID] FROM " + DataTableName(systemID) + " WHERE parameterID = @paramID";
					cmd.Parameters.Clear();
					cmd.Parameters.Add("@paramID", paramID);

					// First try a single INSERT…SELECT. A negative result from ExecuteNonQuerySafe
					// causes a row-by-row copy instead.
					if (ExecuteNonQuerySafe(cmd) < 0)
						{
						cmd.CommandText = "SELECT [timeStamp], [data], [textID] FROM " + DataTableName(systemID) + " WHERE parameterID = @paramID ORDER BY [timeStamp] ASC";
						cmd.Parameters.Clear();
						cmd.Parameters.Add("@paramID", paramID);

						SqlCeResultSet rs = ExecuteReader(cmd);
						if (rs != null)
							{
							DateTime lastTime = new DateTime(1900, 1, 1);

							while (rs.Read())
								{
								DateTime newTime = rs.GetDateTime(0);

								bool dataFound = !rs.IsDBNull(1);
								bool textFound = !rs.IsDBNull(2);

								// Only a row whose timestamp equals the one just before it is
								// skipped. The read is ordered by timestamp, so duplicates are
								// always adjacent and are skipped.
								if (newTime != lastTime)
									{
									cmd.Parameters.Clear();
									cmd.Parameters.Add("@timeStamp", newTime);
									if (textFound && dataFound)
									{
									cmd.CommandText = "INSERT INTO " + tableName2 + " ([timeStamp], [data], [textID]) VALUES (@timeStamp, @data, @textID)";
									cmd.Parameters.Add("@data", rs.GetFloat(1));
									cmd.Parameters.Add("@textID", rs.GetInt32(2));
									}
								else if(textFound)
									{
									cmd.CommandText = "INSERT INTO " + tableName2 + " ([timeStamp], [textID]) VALUES (@timeStamp, @textID)";
									cmd.Parameters.Add("@textID", rs.GetInt32(2));
									}
								else
									{
									cmd.CommandText = "INSERT INTO " + tableName2 + " ([timeStamp], [data]) VALUES (@timeStamp, @data)";
									cmd.Parameters.Add("@data", rs.GetFloat(1));
									}

									// Only errors whose message begins with the NULL-timeStamp
									// text are ignored. Any other SqlCeException is rethrown,
									// which aborts the migration before the shared rows are
									// deleted.
									try
										{
										ExecuteNonQuery(cmd);
										}
									catch (System.Data.SqlServerCe.SqlCeException ex)
										{
										//ignore primary key violation errors (duplicated data)
										if (!ex.Message.StartsWith("Column 'timeStamp' cannot accept a NULL value"))
											{
											throw ex;
											}
										}

									lastTime = newTime;
									}
								}
							rs.Close();
							rs.Dispose();
							}
						}

					//remove data
					cmd.CommandText = "DELETE FROM " + DataTableName(systemID) + " WHERE parameterID = @paramID";
					cmd.Parameters.Clear();
					cmd.Parameters.Add("@paramID", paramID);

					ExecuteNonQuery(cmd);
					}
				}

			// This runs for an existing per-parameter table and right after a migration, so the
			// write that triggered the move lands in the new table.
			if (moreData)
				{
				cmd.Parameters.Clear();
				cmd.Parameters.Add("@timeStamp", timeStamp);

				string tableName3 = DataTableName(systemID, paramID);

				if (textValid && dataValid)
					{
					cmd.CommandText = "INSERT INTO " + tableName3 + " ([timeStamp], [data], [textID]) VALUES (@timeStamp, @data, @textID)";
					cmd.Parameters.Add("@data", data);
					cmd.Parameters.Add("@textID", textID);
					}
				else if (textValid)
					{
					cmd.CommandText = "INSERT INTO " + tableName3 + " ([timeStamp], [textID]) VALUES (@timeStamp, @textID)";
					cmd.Parameters.Add("@textID", textID);
					}
				else
					{
					cmd.CommandText = "INSERT INTO " + tableName3 + " ([timeStamp], [data]) VALUES (@timeStamp, @data)";
					cmd.Parameters.Add("@data", data);
					}

				ExecuteNonQuerySafe(cmd);
				}

			cmd.Dispose();

			//store recent in latestData table

			UpdateLatestData(systemID, paramID, timeStamp, data, dataValid, textID, textValid);
			}


		/// <summary>
		/// Keeps the newest value per system and parameter, together with the start time and length
		/// of its current run of identical values.
		/// </summary>
		public void UpdateLatestData(int systemID, int paramID, DateTime timeStamp, float data, bool dataValid, int textID, bool textValid)
		{
        LatestData latest = GetLatestData(systemID, paramID);

        if (latest == null)
        {
            // The first value seen starts a run of 1, whose first and last timestamps are both
            // this write's timestamp.
            latest = new LatestData { systemID = systemID, paramID = paramID, firstTimeStamp = timeStamp, lastTimeStamp = timeStamp, count = 1, dataValid = dataValid, textValid = textValid };
            if (dataValid)
            {
                latest.data = data;
            }
            if (textValid)
            {
                latest.dataTextID = textID;
            }

            SetLatestData(latest);
        }
        else
        {
            // Writes that are not newer than the cached last timestamp, including equal ones,
            // leave the cache unchanged.
            if (timeStamp > latest.lastTimeStamp)
            {
                // A value counts as the same when every part flagged valid equals the cached one.
                // Any difference restarts the run at this timestamp. For example, three identical
                // writes give count 3, and a fourth, different value resets it to 1.
                if (!((!dataValid || data == latest.data) && (!textValid || textID == latest.dataTextID)))
                {
                    //not the same value
                    latest.firstTimeStamp = timeStamp; //count consecutive values of the latest data
                    latest.count = 1;
                }
                else
                {
                    latest.count++;
                }

                latest.lastTimeStamp = timeStamp;
                latest.dataValid = dataValid;
                latest.textValid = textValid;

                // Parts that are invalid keep their previous cached values, but the valid flags
                // are overwritten, so readers must check them.
                if (dataValid)
                {
                    latest.data = data;
                }
                if (textValid)
                {
                    latest.dataTextID = textID;
                }

                SetLatestData(latest);
            }
        }
		}

		#endregion//writeData & related functions



        /// <summary>
        /// Create a new database
        /// </summary>
        /// <param name="filepath">Where to create an empty SQL CE database</param>
        void CreateAndOpenDatabase(string filepath)
            {
            //create the database
            SqlCeEngine en = new SqlCeEngine("Data Source='" + filepath + "';Max Database Size=4091");
            // Max Database Size is given in megabytes, so 4091 sets the file limit just under 4
            // GB. The same string is used to open the file.
            en.CreateDatabase();
            en.Dispose();

            //open it
            connection = new SqlCeConnection("Data Source='" + filepath + "';Max Database Size=4091");
            connection.Open();

            CreateSchema();
            }


        /// <summary>
        /// Create the database content - "Create Table" queries etc
        /// </summary>
        void CreateSchema()
            {
            SqlCeCommand cmd = connection.CreateCommand();

            // Every schema step runs in one transaction, so a failure in any step leaves none of
            // them committed.
            using (SqlCeTransaction t = connection.BeginTransaction())
                {
                // All steps share this command, so each one must keep the transaction set on it.
                cmd.Transaction = t;

                StoreSchemaVersion(cmd);
                CreateSystemTables(cmd);
                CreateParamTables(cmd);

                cmd.CommandText = "PRAGMA foreign_keys = ON"; //if ommitted, deletion of related rows fails
                cmd.ExecuteNonQuery();

                cmd.CommandText = "PRAGMA auto_vacuum = 1"; //ensure database shrinks when we delete stuff
                cmd.ExecuteNonQuery();

                RunMaintenanceScript(cmd);

                CreateLatestDataTables(cmd);
                CreateLaserSyncTable(cmd);

                CreateAzureSyncTables(cmd);
                CreateDiscoveryTables(cmd);

                CreateTimeChangesTable(cmd);

                RunMaintenanceCommand(cmd);

                RunCleanupCommand(cmd);

                // The retention policy runs last, after every table it can act on has been
                // created.
                ApplyRetentionPolicy(cmd, schemaVersion);

                t.Commit();
                }

            cmd.Dispose();
            }


        /// <summary>
        /// Set up a stored configuration setting
        /// </summary>
        /// <param name="name">config Setting name</param>
        /// <param name="data">numerical data</param>
        public void StoreSetting(string name, int data)
			{
            SqlCeCommand cmd = new SqlCeCommand();

            // A fresh command is created for each call and disposed afterwards.
            StoreSetting(cmd, name, data);

            cmd.Dispose();
            }

        }
    }
