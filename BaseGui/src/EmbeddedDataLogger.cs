/*
 * Fetches a device's stored history for one parameter at a time and writes it into the local SQL
 * CE store. Callers queue time ranges with GetOldData, and ReadOldData later works through that
 * queue. It reads either per-day binary log files over HTTP, when ReadFromFlash has found the
 * device's old-data directory, or it sends a DAT? command. ReadFromFlash also runs the bulk
 * catch-up for every parameter in the list. Incoming 'O' notifications are merged by RefreshLog.
 * The queue, the downloaded ranges and the flash flag are shared between these paths under
 * embeddedLocker, and any connection event resets them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.Globalization;
using System.Threading;
using DraveLia;
using CommsLibrary;

namespace BaseGui
{
	public class EmbeddedDataLogger
	{
		internal bool IsActive = false;

		/// <summary>
		/// True after ReadFromFlash has found the old-data directory, the type-length file, the
		/// strings dictionary and the device time; reset on every connection event.
		/// </summary>
		internal bool IsUsingFlash { get { return _hasOldDataDirectory; } }
		private bool _hasOldDataDirectory = false;

		/// <summary>
		/// A UTC time span for one parameter, used both as a pending request and as a record of
		/// data already fetched.
		/// </summary>
		class DataRange
		{
			public string ParamName;
			public DateTime StartTime;
			public DateTime EndTime;

			public DataRange(string param, DateTime from, DateTime to)
			{
				this.ParamName = param;
				this.StartTime = from;
				this.EndTime = to;
			}
		}

		private DataLogger dataLogger;
		private object embeddedLocker = new object();
		/// <summary>
		/// Maps an integer index from the device's Strings.txt to its text; TypeString records
		/// store such an index instead of the text.
		/// </summary>
		private Dictionary<int, string> dictStrings = new Dictionary<int, string>();
		/// <summary>
		/// For each parameter, the file names listed in its directory on the device; ReadOldData
		/// uses it to skip days that have no file.
		/// </summary>
		private Dictionary<string, List<string>> dictDates = new Dictionary<string, List<string>>();
		/// <summary>
		/// Ranges waiting for ReadOldData, in request order; the head is only dequeued after it has
		/// been read.
		/// </summary>
		private Queue<DataRange> oldDataQueue = new Queue<DataRange>();
		/// <summary>
		/// For each parameter, ranges already fetched, so that GetOldData can drop or trim requests
		/// for them.
		/// </summary>
		private Dictionary<string, List<DataRange>> downloadedData = new Dictionary<string, List<DataRange>>();

		public EmbeddedDataLogger(DataLogger dataLogger)
		{
			this.dataLogger = dataLogger;
			dataLogger.connectionEvent += new DataLogger.ConnectionDelegate(dataLogger_connectionEvent);
		}

		/// <summary>
		/// Any connect or disconnect drops all queued and remembered ranges and leaves flash mode,
		/// because they belong to the previous device session.
		/// </summary>
		void dataLogger_connectionEvent(bool connected, string instrument, int systemID)
		{
			lock (embeddedLocker)
			{
				oldDataQueue.Clear();
				_hasOldDataDirectory = false;
				downloadedData.Clear();
			}
		}
		
		/// <summary>
		/// Queues the UTC range [from, to) for param unless it is already queued or fetched. A
		/// request that overlaps one end of a known range is trimmed to the part outside it.
		/// </summary>
		public void GetOldData(string param, DateTime from, DateTime to)
		{
			from = from.ToUniversalTime();
			to = to.ToUniversalTime();

			int paramID = dataLogger.sqlCe.GetParamID(dataLogger.productID, param);
			DateTime laserTime;
			dataLogger.sqlCe.GetLaserSyncTime(dataLogger.systemID, paramID, out laserTime);
			// Data older than this point may already have been purged from the local store.
			DateTime purgeStart = DateTime.UtcNow - dataLogger.purgeThreshold;

			if (_hasOldDataDirectory == false)
			{
				// If the store already holds a row for this parameter before from, and from is
				// after the purge point, the request starts at the last sync time instead. For
				// example, with a sync time of 10:00 and from of 09:00, from becomes 10:00.
				if (from < laserTime || from < purgeStart)
				{
					List<SqlCeParameter> cmdparams = new List<SqlCeParameter>();
					cmdparams.Add(new SqlCeParameter("@paramTime", from));
					using (SqlCeResultSet rdrTimes = dataLogger.sqlCe.ReadData(dataLogger.systemID, paramID, "Select [PARAM_TIME] From [FUTUREGAP_DATA] WHERE [PARAM_TIME]<@paramTime ORDER BY [PARAM_TIME] DESC;", cmdparams))
					{
						if (rdrTimes != null)
						{
							if (rdrTimes.Read())
							{
								if (from > purgeStart)
								{
									from = laserTime;
								}
							}
							rdrTimes.Close();
						}
					}
					cmdparams.Clear();
				}
			}

			if (from < to)
			{
				bool exists = false;

				lock (embeddedLocker)
				{
					// Trim example: queued 10:00–12:00 and request 09:00–11:00 gives 09:00–10:00;
					// request 11:00–13:00 gives 12:00–13:00; request 10:30–11:30 is dropped as
					// already queued.
					foreach (DataRange odd in oldDataQueue)
					{
						if (odd.ParamName == param)
						{
							if (from >= odd.StartTime && to <= odd.EndTime)
							{
								exists = true;
								break;
							}
							else
							{
								if (from < odd.StartTime && to >= odd.StartTime && to <= odd.EndTime)
								{
									to = odd.StartTime;
								}
								else if (from >= odd.StartTime && from < odd.EndTime && to >= odd.EndTime)
								{
									from = odd.EndTime;
								}
							}
						}
					}

					if (!exists)
					{
						// The same containment and trimming rules are applied against ranges that
						// have already been downloaded.
						if (downloadedData.ContainsKey(param))
						{
							foreach (DataRange odd in downloadedData[param])
							{
								if (from >= odd.StartTime && to <= odd.EndTime)
								{
									exists = true;
									break;
								}
								else
								{
									if (from < odd.StartTime && to >= odd.StartTime && to <= odd.EndTime)
									{
										to = odd.StartTime;
									}
									else if (from >= odd.StartTime && from < odd.EndTime && to >= odd.EndTime)
									{
										from = odd.EndTime;
									}
								}
							}
						}
					}
				}

				if (!exists)
				{
					// Flash files hold whole days, so the range is widened to midnight boundaries.
					// For example, 14:30 becomes 00:00 of that day, and an end time on a past day
					// becomes 00:00 of the following day; an end time on the current UTC day is
					// kept as it is.
					if (_hasOldDataDirectory)
					{
						from = from.Date;
						if (to.Date < DateTime.UtcNow.Date)
						{
							to = to.AddDays(1).Date;
						}
					}

					lock (embeddedLocker)
					{
						oldDataQueue.Enqueue(new DataRange(param, from, to));
					}
				}
			}
		}

		/// <summary>
		/// Checks queue for pending reads.
		/// </summary>
		/// <param name="param">Parameter name.</param>
		/// <returns>True if there is a pending read for parameter.</returns>
		public bool QueryPending(string param)
		{
			bool exists = false;

			lock (embeddedLocker)
			{
				foreach (DataRange odd in oldDataQueue)
				{
					if (odd.ParamName == param)
					{
						exists = true;
						break;
					}
				}
			}

			return exists;
		}
	
		/// <summary>
		/// Processes the oldest queued range and returns false only when the queue is empty. It
		/// signals chart updates through SetNewDataEvent.
		/// </summary>
		public bool ReadOldData()
		{
			DataRange entry = null;

			lock (embeddedLocker)
			{
				if (oldDataQueue.Count > 0)
				{
					// The entry is peeked and not dequeued, so QueryPending keeps reporting it
					// while the download runs.
					entry = oldDataQueue.Peek();
				}
			}

			if (entry == null)
			{
				return false;
			}

			int totLogsRead = 0;
			NewData newData = new NewData();
			newData.type = NewData.Type.OldDataOneParam;
			newData.param = entry.ParamName;

			if (_hasOldDataDirectory)
			{
				DateTime thisDay = entry.StartTime;
				// Device URL prefix for this parameter's day files; ':' in the parameter name
				// becomes '_' in the folder name.
				string rdSubPath = dataLogger.iSerial.IPAddress + DataLogger.oldDataPath + dataLogger.serialNumber + "/" + entry.ParamName.Replace(':', '_') + "/";

				LogData data = dataLogger.GetLatestData(entry.ParamName);
				if (data != null)
				{
					// Walks one UTC day at a time from StartTime through EndTime, and stops early
					// when the log thread is told to stop.
					while (thisDay <= entry.EndTime && dataLogger.runLogThread)
					{
						string fname = thisDay.ToString("yyyy-MM-dd") + ".olb";
						DateTime thisDayTo = thisDay.AddDays(1);
						DateTime nextFrom = thisDayTo;

						// When no listing is known for the parameter, every day is tried;
						// otherwise, only days whose file appears in the listing are tried.
						if (!dictDates.ContainsKey(entry.ParamName) || dictDates[entry.ParamName].Contains(fname))
						{
							fname = rdSubPath + fname;

							// Only records after the start of this day are written. The latest
							// record time that comes back in nextFrom is discarded.
							if (ImportFileData(fname, thisDay, dataLogger.systemID, data, dictStrings, thisDay, ref nextFrom))
							{
								totLogsRead++;
							}

							// Fires whenever the success count is a multiple of five, zero
							// included, so charts refresh before the first success and then after
							// every fifth file.
							if (totLogsRead % 5 == 0)
							{
								//Update charts
								dataLogger.SetNewDataEvent(newData);
							}
						}

						thisDay = thisDayTo;
					}
				}
			}
			else
			{
				CultureInfo orgCulture = null;
				// Switches the thread to en-US for the time being, so that the DateTime text in
				// the command has a fixed format; the original culture is restored straight after.
				if (Thread.CurrentThread.CurrentCulture.Name != "en-US")
				{
					orgCulture = Thread.CurrentThread.CurrentCulture;
					Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
				}

				string cmdStr = "DAT?" + entry.ParamName + "," + entry.StartTime.ToString() + "," + entry.EndTime.ToString() + "\r";

				if (orgCulture != null)
				{
					Thread.CurrentThread.CurrentCulture = orgCulture;
				}

				string readString;
				// The reply string is not used in this method.
				dataLogger.Transaction(cmdStr, out readString);
			}

			lock (embeddedLocker)
			{
				// The Count check matters because a connection event may have cleared the queue
				// while the read was running.
				if (oldDataQueue.Count > 0)
				{
					oldDataQueue.Dequeue();
					if (!downloadedData.ContainsKey(entry.ParamName))
					{
						downloadedData.Add(entry.ParamName, new List<DataRange>());
					}
					// Each parameter keeps at most 10000 remembered ranges; when that is reached,
					// the list is cleared and this entry is not added.
					if (downloadedData[entry.ParamName].Count < 10000)
					{
						downloadedData[entry.ParamName].Add(entry);
					}
					else
					{
						downloadedData[entry.ParamName].Clear();
					}
				}
			}

			// Sends the final update unless the loop has just sent one for an exact multiple of
			// five, so the last batch is reported once.
			if (totLogsRead == 0 || totLogsRead % 5 > 0)
			{
				//Update charts
				dataLogger.SetNewDataEvent(newData);
			}

			// entry is never null at this point, so any call that processed an entry returns true.
			return (entry != null);
		}

		#region package filter
		/// <summary>
		/// Runs only when systemID is not -1. It merges each 'O' notification and raises
		/// OldDataAllParams once if any of them wrote data.
		/// </summary>
		public void SerialPort_OnNotification(List<NotificationDetails> notificationDetails)
		{
			int startID = dataLogger.systemID;
			int stopID = -1;

			if (startID != stopID)
			{
				bool refresh = false;
				foreach (NotificationDetails nd in notificationDetails)
				{
					if (nd.type == 'O')
					{
						refresh |= RefreshLog(nd);
					}
				}
				if (refresh)
				{
					dataLogger.SetNewDataEvent(NewData.Type.OldDataAllParams);
				}
			}
		}

		/// <summary>
		/// Splits the notification text on commas; the first item names the parameter and the rest
		/// are timestamped values. Returns true if anything was written.
		/// </summary>
		bool RefreshLog(NotificationDetails nd)
		{
			bool mdif = false;

			string[] sepnd = new string[] { "," };
			string[] lines = nd.text.Split(sepnd, StringSplitOptions.RemoveEmptyEntries);
			if (lines.GetUpperBound(0) + 1 > 1)
			{
				// pausePurge is raised for the duration of the merge and lowered at the end on the
				// same path, so purging is held off while rows are added.
				dataLogger.pausePurge++;
				string param = lines[0];
				int paramID = dataLogger.sqlCe.GetParamID(dataLogger.productID, param);
				SqlCeResultSet rdrEntRdBk = null;
				// A sentinel earlier than any stored time, so the first forward walk reads at
				// least one row.
				DateTime paramTime = new DateTime(1900, 1, 1);
				if (paramID >= 0)
				{
					for (int line = 1; line < (lines.GetUpperBound(0) + 1); line++)
					{
						string str = lines[line];
						long ticks;
						if (str.Length > 12 && str[12] == ',' && long.TryParse(str.Substring(0, 12), NumberStyles.HexNumber, null, out ticks))
						{
							// The 12 hex digits are milliseconds since DateTime's epoch; times
							// 10000 converts them to 100 ns ticks, so hex 3E8, which is 1000 ms,
							// gives 10,000,000 ticks, or one second.
							DateTime dt = new DateTime(ticks * 10000, DateTimeKind.Utc);

							string strVal = str.Substring(13, str.Length - 13);
							bool isHC = false;
							float hcVal = float.NaN;
							// An 'x' prefix carries a float as hex bytes in little-endian order.
							// The bytes are reversed after GetBytes, so on a little-endian host
							// "x0000803F" gives 1.0f. If parsing fails, isHC stays false and the
							// value is stored as text.
							if (strVal.Length > 0 && strVal[0] == 'x')
							{
								int ihcVal;
								isHC = int.TryParse(strVal.Substring(1), NumberStyles.HexNumber, null, out ihcVal);
								byte[] bv = BitConverter.GetBytes(ihcVal);
								hcVal = BitConverter.ToSingle(new byte[] { bv[3], bv[2], bv[1], bv[0] }, 0);
							}

							// The reader is opened once per notification, at the first valid
							// timestamp. LASER:SYSTEM parameters start one minute earlier so that
							// a neighbour just before that time can be seen.
							if (rdrEntRdBk == null)
							{
								List<SqlCeParameter> cmdparams = new List<SqlCeParameter>();
								if (!param.StartsWith("LASER:SYSTEM"))
								{
									cmdparams.Add(new SqlCeParameter("@FILTER_TIME", dt));
								}
								else
								{
									cmdparams.Add(new SqlCeParameter("@FILTER_TIME", dt.AddMinutes(-1)));
								}
								rdrEntRdBk = dataLogger.sqlCe.ReadData(dataLogger.systemID, paramID, "SELECT [PARAM_TIME] FROM [FUTUREGAP_DATA] WHERE [PARAM_TIME]>=@FILTER_TIME ORDER BY [PARAM_TIME] ASC", cmdparams);
								cmdparams.Clear();
							}

							if (rdrEntRdBk != null)
							{
								DateTime prevTime = paramTime;
								// The reader only moves forward, so values must arrive in
								// ascending time to be matched against stored rows; prevTime keeps
								// the stored time just before paramTime.
								while (paramTime < dt && rdrEntRdBk.Read())
								{
									prevTime = paramTime;
									paramTime = rdrEntRdBk.GetDateTime(0);
								}
								if (paramTime != dt)
								{
									// A LASER:SYSTEM value is written only when both neighbouring
									// stored times are more than 60 s away; values close to an
									// existing row are skipped.
									if (param.StartsWith("LASER:SYSTEM"))
									{
										if (!(Math.Abs((dt - prevTime).TotalSeconds) > 60))
										{
											continue;
										}
										if (!(Math.Abs((dt - paramTime).TotalSeconds) > 60))
										{
											continue;
										}
									}

									if (isHC)
									{
										dataLogger.sqlCe.WriteData(dataLogger.systemID, paramID, dt, hcVal);
									}
									else
									{
										dataLogger.sqlCe.WriteData(dataLogger.systemID, paramID, dt, strVal);
									}
									mdif = true;
								}
							}
						}
					}
				}
				// The reader is closed only after all values have been processed, because it is
				// shared across them.
				if (rdrEntRdBk != null)
				{
					rdrEntRdBk.Close();
					rdrEntRdBk.Dispose();
				}
				dataLogger.pausePurge--;
			}
			return mdif;
		}
		#endregion

		/// <summary>
		/// Bulk catch-up over HTTP, done only when connected over EthernetEP or UsbEP. It imports
		/// each parameter's day files that are newer than its last sync time and records the ranges
		/// covered. It returns true only if every step succeeded.
		/// </summary>
		public bool ReadFromFlash(LogDataList paramsList)
		{
			bool success = false;
			// These aliases clear the shared dictionaries in place; TryReadDict then replaces
			// dictStrings with a new instance.
			Dictionary<int, string> entDict = dictStrings;
			entDict.Clear();
			Dictionary<string, List<string>> entDateDict = dictDates;
			entDateDict.Clear();
			if (dataLogger.iSerial.connected && (dataLogger.connectionMode == DataLogger.ConnectionModes.EthernetEP || dataLogger.connectionMode == DataLogger.ConnectionModes.UsbEP))
			{
				//See if Old Data exists
				string optionalDataRoot = dataLogger.iSerial.IPAddress + DataLogger.oldDataPath;
				string[] dirs;
				if (Http.GetDirectory(optionalDataRoot + dataLogger.serialNumber, out dirs, true))
				{
					int deleteStatus = 1;
					int oldMutexTimeout;
					int oldHeartbeat;
					// Deletion status is read while holding the device mutex, with the timeout
					// raised to 30000 for the read and restored afterwards. If the mutex or the
					// read fails, deleteStatus stays 1.
					if (dataLogger.iSerial.GetMutex())
					{
						dataLogger.ExtendMutexTimout(30000, out oldMutexTimeout, out oldHeartbeat);

						string strReadStatus;
						if (dataLogger.iSerial.GetParam("IEC:FILEDEL", out strReadStatus))
						{
							if (!strReadStatus.Contains("STATutIDLE"))
							{
								deleteStatus = 0;
							}
						}

						dataLogger.RestoreMutexTimeout(oldMutexTimeout, oldHeartbeat);
						dataLogger.iSerial.ReleaseMutex();
					}

					int len;
					DateTime srvTime;
					// Flash mode needs a type length of at least 2, a readable Strings.txt and the
					// device time; srvTime is stored as the global sync time at the end.
					if (ReadFileTypeLength(optionalDataRoot, out len) && len >= 2 && TryReadDict(optionalDataRoot + "/Strings.txt", out dictStrings) && dataLogger.GetLaserTime(out srvTime))
					{
						_hasOldDataDirectory = true;
						DateTime limit = new DateTime(2000, 1, 1);
						long time = -1;
						// Polls SYST:RESOURCE:FREE once a second until it returns a number of
						// seconds since DateTime's epoch. That number becomes the earliest date to
						// import; if the loop ends without one, 2000-01-01 is used.
						while (dataLogger.runLogThread && dataLogger.iSerial.connected && time == -1)
						{
							string strResourceFree;
							if (!dataLogger.iSerial.GetParam("SYST:RESOURCE:FREE", out strResourceFree))
							{
								Thread.Sleep(1000);
								continue;
							}
							if (strResourceFree.Contains("resourceBUSY"))
							{
								Thread.Sleep(1000);
								continue;
							}

							if (long.TryParse(strResourceFree, out time))
							{
								limit = new DateTime(time * TimeSpan.TicksPerSecond, DateTimeKind.Utc);
							}
						}
						DateTime earliest = new DateTime(limit.Year, limit.Month, limit.Day, 0, 0, 0, 0, DateTimeKind.Utc);

						LinkedListNode<LogData> node = paramsList.First;
						ISerial pISerial = dataLogger.iSerial;
						string pSerialNumber = dataLogger.serialNumber;
						int pSystemID = dataLogger.systemID;
						success = true;

						while (node != null && dataLogger.runLogThread && pISerial.connected)
						{
							// Pending on-demand requests are served before each parameter, so they
							// are not held up behind the bulk import.
							while (oldDataQueue.Count > 0 && dataLogger.runLogThread && pISerial.connected)
							{
								ReadOldData();
							}

							// Parameters with an unknown type or no database ID are skipped and
							// get no directory listing.
							if (node.Value.dataType != LogData.DataType.Unkown && node.Value.ParamID != -1)
							{
								DateTime lastSynch;
								dataLogger.sqlCe.GetLaserSyncTime(dataLogger.systemID, node.Value.ParamID, out lastSynch);

								DateTime orgTime = lastSynch;

								DateTime earlyDay = new DateTime(lastSynch.Year, lastSynch.Month, lastSynch.Day, 0, 0, 0, 0, DateTimeKind.Utc);

								string[] fileNameList;
								if (Http.GetDirectory(optionalDataRoot + pSerialNumber + "/" + node.Value.param.Replace(':', '_'), out fileNameList, true))
								{
									// The listing is recorded so that ReadOldData can later skip
									// days that have no file.
									dictDates.Add(node.Value.param, new List<string>(fileNameList));

									foreach (string fileDate in fileNameList)
									{
										DateTime dt;
										// Accepts only names of the form yyyy-MM-dd.olb, 14
										// characters long, dated no earlier than the resource
										// limit or the day of the last sync.
										if (fileDate.Length == 14 && fileDate.EndsWith(".olb") && DateTime.TryParse(fileDate.Substring(0, 10), out dt) && dt >= earliest && dt >= earlyDay)
										{
											if (ImportFileData(optionalDataRoot + pSerialNumber + "/" + node.Value.param.Replace(':', '_') + "/" + fileDate, dt, pSystemID, node.Value, dictStrings, lastSynch, ref orgTime))
											{
												// orgTime has been raised to the newest record
												// imported. It is saved as the sync time only while
												// the same serial link is still connected and
												// running.
												if (dataLogger.runLogThread && pISerial.connected && (object)dataLogger.iSerial == (object)pISerial)
												{
													dataLogger.sqlCe.SetLaserSyncTime(pSystemID, node.Value.ParamID, orgTime);
												}
												else
												{
													//iSerial or serial number switched
													success = false;
												}
											}
											else
											{
												success = false;
											}
										}
										if (!dataLogger.runLogThread || !pISerial.connected)
										{
											success = false;
											break;
										}
									}

									//Update download queue
									if (fileNameList.Length > 0)
									{
										DataRange odd = null;
										// The covered range starts at the last sync time if there
										// was one after 2000, then at the resource limit, then at
										// the date of the first listed file, and ends at the
										// newest record imported.
										if (lastSynch.Year > 2000 && orgTime > lastSynch)
										{
											odd = new DataRange(node.Value.param, lastSynch, orgTime);
										}
										else if (earliest.Year > 2000 && orgTime > earliest)
										{
											odd = new DataRange(node.Value.param, earliest, orgTime);
										}
										else
										{
											DateTime fileFrom;
											if (DateTime.TryParse(fileNameList[0].Substring(0, 10), out fileFrom) && orgTime > fileFrom)
											{
												odd = new DataRange(node.Value.param, fileFrom, orgTime);
											}
										}
										if (odd != null)
										{
											lock (embeddedLocker)
											{
												if (!downloadedData.ContainsKey(node.Value.param))
												{
													downloadedData.Add(node.Value.param, new List<DataRange>());
												}
												downloadedData[node.Value.param].Add(odd);
											}
										}
									}
								}
								else
								{
									// If the directory can't be listed, the parameter's data on
									// the device is deleted when deletion is allowed or this is
									// the last parameter. Only a reply naming param:XML, an
									// ERROR:NODEVICE reply or an empty reply counts as success.
									if (deleteStatus == 1 || node.Next == null)
									{
										//Delete optional data on device
										string deleteCmdStr = "FILe:DELete " + node.Value.param + "\r";
										string readString;
										if (dataLogger.iSerial.Transaction(deleteCmdStr, out readString))
										{
											if (!readString.Contains(node.Value.param + ":XML")
												&& !readString.StartsWith("ERROR:NODEVICE")
												&& readString.Length != 0)
											{
												success = false;
											}
										}
										else
										{
											success = false;
										}
									}
								}
							}

							node = node.Next;
						}

						if (success)
						{
							// Sync ID -1 holds the device time, which is recorded only after a
							// fully successful pass.
							dataLogger.sqlCe.SetLaserSyncTime(pSystemID, -1, srvTime);
						}
					}
				}
			}

			return success;
		}
		
		/// <summary>
		/// Returns number of file extension
		/// </summary>
		/// <param name="url">The URL of the directory</param>
		/// <param name="length">Pass back number of file extension</param>
		/// <returns>True if the file length was read</returns>
		private bool ReadFileTypeLength(string url, out int length)
		{
			bool success = false;
			// int.TryParse sets length to 0 when the text does not parse, so the caller's check
			// for at least 2 rejects it.
			length = 1;
			string str;
			if (Http.Get(url + "OL_TYPEDEF_LEN", out str, true))
			{
				success = int.TryParse(str, out length);
			}
			return success;
		}

		/// <summary>
		/// Returns Dictionary string indexed by file byte position
		/// </summary>
		/// <param name="url">The URL of the directory</param>
		/// <param name="stringsDict">Pass back dictionary</param>
		/// <returns>True if dictionary was read</returns>
		private bool TryReadDict(string url, out Dictionary<int, string> stringsDict)
		{
			Dictionary<int, string> localDict = new Dictionary<int, string>();
			bool success = false;
			string str;
			// On failure, an empty dictionary is still returned, so the caller's dictStrings is
			// replaced with an empty dictionary.
			if (Http.Get(url, out str, true))
			{
				localDict = ParseParamNames(str);
				success = true;
			}

			stringsDict = localDict;
			return success;
		}

		/// <summary>
		/// Returns Dictionary string indexed by file byte position
		/// </summary>
		/// <param name="str">The string of the dictionary</param>
		/// <returns>New dictionary</returns>
		internal static Dictionary<int, string> ParseParamNames(string str)
		{
			// Each CRLF line must be an integer, a tab and the text; for example, "3\tON" adds
			// 3→"ON". Lines with a different number of tabs or a non-integer key are skipped.
			Dictionary<int, string> localDict = new Dictionary<int, string>();

			string[] sepstr = new string[] { "\r\n" };
			string[] entLines = str.Split(sepstr, StringSplitOptions.RemoveEmptyEntries);
			for (int y = 0; y < entLines.Length; y++)
			{
				string[] lines = entLines[y].Split(new char[] { '\t' });
				int i;
				if (lines.Length == 2 && int.TryParse(lines[0], out i))
				{
					// A repeated key keeps its last text.
					if (localDict.ContainsKey(i))
					{
						localDict[i] = lines[1];
					}
					else
					{
						localDict.Add(i, lines[1]);
					}
				}
			}
			return localDict;
		}
	
		private bool ImportFileData(string url, DateTime day, int syncID, LogData logData, Dictionary<int, string> dictStrings, DateTime filterFrom, ref DateTime filterTo)
		{
			return ImportFileData(dataLogger, url, day, syncID, logData, dictStrings, filterFrom, ref filterTo);
		}

		internal static bool ImportFileData(DataLogger dataLogger, string url, DateTime day, int syncID, LogData logData, Dictionary<int, string> dictStrings, DateTime filterFrom, ref DateTime filterTo)
		{
			bool success = false;
			// Sync ID -1 makes the import fail at once, without any download.
			if (syncID != -1)
			{
				byte[] databytes;
				if (Http.Get(url, out databytes, true))
				{
					using (MemoryStream ms = new MemoryStream(databytes))
					{
						// No time-window filter is used for these imports; runLogThread is passed
						// by reference, so clearing it stops the parse between records.
						success = ImportLogStream(dataLogger.sqlCe, ms, day, databytes.Length, syncID, logData, false, new DateTime(), new DateTime(), dictStrings, filterFrom, ref filterTo, ref dataLogger.runLogThread);
					}
				}
			}
			return success;
		}

		internal static bool ImportLogStream(SqlCeWrapper sqlCe, Stream response, DateTime day, int length, int syncID, LogData logData, bool filterByTime, DateTime filterLower, DateTime filterUpper, Dictionary<int, string> dictStrings, DateTime filterFrom, ref DateTime filterTo, ref bool run)
		{
			bool success = true;
			// Stored times for this parameter within [day, day+1) are loaded in ascending order,
			// so records already in the store can be skipped.
			List<DateTime> dataQueue_paramTime = new List<DateTime>();
			int dataQueue_index = 0;
			List<SqlCeParameter> dataQueue_cmdparams = new List<SqlCeParameter>();
			dataQueue_cmdparams.Add(new SqlCeParameter("@ParameterTime", day));
			dataQueue_cmdparams.Add(new SqlCeParameter("@endTime", day.AddDays(1)));
			using (SqlCeResultSet rdrTimes = sqlCe.ReadData(syncID, logData.ParamID, "SELECT [PARAM_TIME] from [FUTUREGAP_DATA] where [PARAM_TIME]>= @ParameterTime AND [PARAM_TIME] < @endTime Order By [PARAM_TIME]", dataQueue_cmdparams))
			{
				while (rdrTimes != null && rdrTimes.Read())
				{
					dataQueue_paramTime.Add(new DateTime(rdrTimes.GetDateTime(0).Ticks, DateTimeKind.Utc));
				}
			}

			using (BinaryReader br = new BinaryReader(response))
			{
				int pos = 0;
				bool write;
				// Each record is a 4-byte unsigned count of seconds since 1970 UTC, followed by a
				// value that is 4 bytes wide, or 8 bytes for TypeInt64. The loop runs while at
				// least 8 bytes remain.
				while (pos <= length - 8 && run && success)
				{
					try
					{
						uint timeFromEpoch = br.ReadUInt32();
						pos += 4;
						DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(timeFromEpoch);
						// filterTo is raised to the newest record time seen, whether or not that
						// record gets written.
						if (dt > filterTo)
						{
							filterTo = dt;
						}
						write = dt > filterFrom && (!filterByTime || (dt >= filterLower && dt <= filterUpper));

						//leftover out of order
						if (!write && dt < filterLower && pos >= length - 8)
						{
							// The last record is still written when it falls before filterLower;
							// with filterLower left at its default, this never happens.
							write = true;
						}

						// When a record is earlier than the stored time just passed, the cursor
						// goes back to the start. For example, with the cursor past 10:05, a
						// record at 10:01 resets it to 0.
						if (dataQueue_index > 0 && dataQueue_index < dataQueue_paramTime.Count && dataQueue_paramTime[dataQueue_index - 1] > dt)
						{
							//Out of order
							dataQueue_index = 0;
						}
						if (dataQueue_index == dataQueue_paramTime.Count && dataQueue_paramTime.Count > 0 && dataQueue_paramTime[dataQueue_index - 1] > dt)
						{
							//Out of order
							dataQueue_index = 0;
						}

						// Moves past stored times up to dt; an exact match means the row exists,
						// and the record is not written.
						while (write && dataQueue_index < dataQueue_paramTime.Count && dataQueue_paramTime[dataQueue_index] <= dt)
						{
							//Already exists, check if returned same value
							if (dataQueue_paramTime[dataQueue_index] == dt)
							{
								write = false;
							}
							else
							{
								dataQueue_index++;
							}
						}

						// The value is always read, even when it is not written, so that the
						// stream stays aligned on record boundaries.
						switch (logData.dataType)
						{
							case LogData.DataType.TypeInt32:
								Int32 val32 = br.ReadInt32();
								pos += 4;
								if (write)
								{
									sqlCe.WriteData(syncID, logData.ParamID, dt, (float)val32);
								}
								break;
							case LogData.DataType.TypeInt64:
								Int64 val64 = br.ReadInt64();
								pos += 8;
								if (write)
								{
									// Int64 values of :HOTCHIPS parameters are kept in full as
									// decimal text; other Int64 values are cast to float.
									if (logData.param.EndsWith(":HOTCHIPS"))
									{
										sqlCe.WriteData(syncID, logData.ParamID, dt, val64.ToString());
									}
									else
									{
										sqlCe.WriteData(syncID, logData.ParamID, dt, (float)val64);
									}
								}
								break;
							case LogData.DataType.TypeFloat:
								float valFloat = br.ReadSingle();
								pos += 4;
								if (write)
								{
									sqlCe.WriteData(syncID, logData.ParamID, dt, valFloat);
								}
								break;
							case LogData.DataType.TypeString:
								// The value is a dictStrings index. Numeric text is stored as a
								// float, other text as a string, and an unknown index writes
								// nothing.
								int valString = br.ReadInt32();
								pos += 4;
								if (write)
								{
									string dictStr = "";
									if (dictStrings.ContainsKey(valString))
									{
										dictStr = dictStrings[valString];
										float f;
										if (MyFloat.TryParse(dictStr, out f))
										{
											sqlCe.WriteData(syncID, logData.ParamID, dt, f);
										}
										else
										{
											sqlCe.WriteData(syncID, logData.ParamID, dt, dictStr);
										}
									}
								}
								break;
						}
					}
					catch (EndOfStreamException)
					{
						// A record cut short ends the loop without changing success.
						pos = length;
					}
					catch (IOException)
					{
						// A read failure marks the import as failed, and the loop stops.
						success = false;
					}
					catch (System.Net.WebException)
					{
						success = false;
					}
				}
				br.Close();
			}

			// The caller's stream is closed here once the import finishes.
			response.Close();
			response.Dispose();

			return success;
		}
	}
}
