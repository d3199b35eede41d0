/*
 * Copies locally cached sensor readings and alert records into Azure Storage queues as small XML
 * messages, and uploads files attached to alerts to blob storage. RunSyncCycle runs the alert pass
 * and then the reading pass. The reading pass walks servers listed in the Updates table, decides
 * per server whether anything needs sending, then walks each channel and queues only changed
 * values in batches, storing the last queued row per channel so the next cycle resumes after it.
 * All passes share one storage account, report through the Notification event, and check
 * keepRunning between rows so a caller can stop a pass early.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using BaseGui;
using CommsLibrary;
using Microsoft.WindowsAzure;
using Microsoft.WindowsAzure.StorageClient;

// Periodically copies data cached in the local SQL CE file to Windows Azure, where it is queued.
// A separate service must pick up the queue and insert/update the tables in Windows Azure.
class AzureSyncService
{
	/// <summary>
	/// Written into the header of every queued message so the consumer can tell which layout it is
	/// reading.
	/// </summary>
	private const int FormatVersion = 1;

	private static string accountName = "yourstorageaccount";
	private static string accountKey = "ReplaceWithStorageAccountKey";

	/// <summary>
	/// Built once per instance; each sync method makes its own queue or blob client from this
	/// account.
	/// </summary>
	private CloudStorageAccount account = new
      CloudStorageAccount(new StorageCredentialsAccountAndKey(accountName, accountKey), 
	  true); // true is to use SSL

	/// <summary>
	/// Fixed reference point for ToInvertedTicks; times before it give positive values and later
	/// events give smaller ones.
	/// </summary>
	private DateTime epoch = new DateTime(3000, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public delegate void NotificationHandler(NotificationDetails.Level level, string message);

	public event NotificationHandler Notification;

	/// <summary>
	/// Does nothing when no handler is attached, so listening for notifications is optional.
	/// </summary>
	protected void RaiseNotification(NotificationDetails.Level level, string message) {
		if (Notification != null) {
			Notification(level, message);
		}
	}

	public bool RunSyncCycle(SqlCeWrapper db, int localServerId, ref bool keepRunning) {
		// The non-short-circuit & makes SyncProducts run even when SyncBlogEntries returns false;
		// the result is true only when both passes finish without one of their caught errors.
		return SyncBlogEntries(db, ref keepRunning) & SyncProducts(db, localServerId, ref keepRunning);
	}

	// db: the local database
	// localServerId: the id of the machine running the services
	// keepRunning: can be cleared to abort the sync.
	public bool SyncProducts(SqlCeWrapper db, int localServerId, ref bool keepRunning)
	{
		bool result = false;
		// GetQueueReference only builds a reference; the queue is not created here.
		CloudQueue queue = this.account.CreateCloudQueueClient().GetQueueReference("updatesrainwatch");

		SqlCeCommand command = new SqlCeCommand();

		SqlCeResultSet rs = null;
		try
		{
			// startTime is the upper bound passed to every channel in this pass, so rows stored
			// while the pass runs wait for the next cycle.
			DateTime startTime = DateTime.UtcNow;

			RaiseNotification(NotificationDetails.Level.Debug, "AzureSync2 start query"); 

			// Read 2000 at a time since the loop could take several minutes, resulting in this query timing out
			command.CommandText = "SELECT top 2000 [syncedAzure], [rainWatchServerID], [rainWatchServerProduct], [timeStamp], [timeValid], [data], [dataValid], [dataTextID] FROM [Updates] ORDER BY [rainWatchServerID], [timeStamp] asc; "; 
			command.Parameters.Clear();
			// A null result set skips the loop but still counts as a successful pass.
			rs = db.ExecuteReader(command);

			if (rs != null)
			{
				// Clearing keepRunning stops before the next row, and the pass still reports
				// success.
				while (keepRunning && rs.Read())
				{
					int serverId = rs.GetInt32(1);
					SqlCeWrapper.Products product;
					string serial;
					db.GetProductAndSerial(serverId, out product, out serial);

					// Servers whose serial matches any of these markers are never synced.
					if (serial != "Delete" && serial.IndexOf("|1|") < 0 && serial != "LogMessage" && serial != "battery" && serial != "used")
					{
						bool serialIsClean = true;
						// A serial containing any character that is not a letter, digit,
						// punctuation or space is skipped; for example "AB-12" passes but "AB\t12"
						// does not.
						foreach (char ch in serial) {
							if (!char.IsLetterOrDigit(ch) && !char.IsPunctuation(ch) && ch != ' ') {
								serialIsClean = false;
								break;
							}
						}

						if (serialIsClean)
						{
							int recentCount = 0;
							int pendingCount = 0;
							DateTime lastSyncTime;
							bool hasSyncTime = db.GetAzureSyncTime(serverId, out lastSyncTime);
							if (hasSyncTime)
							{
								DateTime firstTime;
								DateTime lastTime;
								// Counts stored timestamps from one second after the last queued
								// time up to startTime, i.e. data not yet sent.
								pendingCount = db.GetTimeStamps(serverId, product, lastSyncTime.AddSeconds(1), startTime, out firstTime, out lastTime, true, true).Count;
								Thread.Sleep(10);
								if (serverId != localServerId && pendingCount > 0)
								{
									// Only remote servers with pending data are checked for
									// activity in the hour before startTime.
									recentCount = db.GetTimeStamps(serverId, product, startTime.AddHours(-1), startTime, out firstTime, out lastTime, true, true).Count;
									Thread.Sleep(10);
								}
							}

							// Sync when the server was never synced, or when it has pending rows
							// and is either the local server or a remote server with no rows in
							// the last hour. Example: a remote server with 5 pending and 3 recent
							// rows is skipped this cycle and logged below.
							if (!hasSyncTime || (pendingCount > 0 && (serverId == localServerId || recentCount == 0)))
							{
								SyncServerChannels(db, queue, product, serial, serverId, startTime, ref keepRunning);
							}
							else
							{
								RaiseNotification(NotificationDetails.Level.Debug, String.Format("AzureSync2 check timeStamps for {0} got {1} and {2}", serverId, pendingCount, recentCount));
							}
						}
					}
				}
			}
			TimeSpan elapsed = DateTime.UtcNow - startTime;
			result = true;
			RaiseNotification(NotificationDetails.Level.Debug, "AzureSync2 finish. " + elapsed.TotalSeconds.ToString("0") + "s taken."); 
		}
		catch (System.Net.WebException ex)
		{
			RaiseNotification(NotificationDetails.Level.Error, "AzureSync error with web: " + ex.ToString()); 
		}
		catch (StorageServerException ex)
		{
			RaiseNotification(NotificationDetails.Level.Error, "AzureSync error with server: " + ex.ToString());
		}
		catch (System.Net.Sockets.SocketException ex)
		{
			RaiseNotification(NotificationDetails.Level.Error, "AzureSync error with socket: " + ex.ToString()); 
		}
		// Runs after success or after any of the three caught exceptions, releasing the reader and
		// command.
		if (rs != null) {
			rs.Close();
			rs.Dispose();
		}
		command.Dispose();
		return result;
	}

	/// <summary>
	/// Reads the channel list for the product and syncs each channel in turn up to the same cutoff
	/// time; on a web error it releases the reader and command and rethrows so SyncProducts reports
	/// it.
	/// </summary>
	private void SyncServerChannels(SqlCeWrapper db, CloudQueue queue, SqlCeWrapper.Products product, string serial, int serverId, DateTime until, ref bool keepRunning)
	{
		RaiseNotification(NotificationDetails.Level.Debug, string.Format("AzureSync BlobWrite 1b one to write with time {0}", serverId));
		SqlCeCommand command = new SqlCeCommand();
		SqlCeResultSet rs = null;
		command.CommandText = StringTable.dgf(185000);
		command.Parameters.AddWithValue(StringTable.dgf(185024), product);
		try
		{
			rs = db.ExecuteReader(command);
			while (keepRunning && rs.Read())
			{
				int channel = rs.GetInt32(0);
				string channelName = rs.GetString(1);
				rs.GetString(2);
				rs.GetInt32(3);
				SyncChannel(db, queue, product, serial, serverId, channel, channelName, until, ref keepRunning);
			}
		}
		catch (System.Net.WebException)
		{
			if (rs != null)
			{
				rs.Close();
				rs.Dispose();
			}
			command.Dispose();
			throw;
		}
		if (rs != null)
		{
			rs.Close();
			rs.Dispose();
		}
		command.Dispose();
		RaiseNotification(NotificationDetails.Level.Debug, "AzureSync ends " + serverId.ToString());
	}

	/// <summary>
	/// Builds XML messages of changed readings for one channel, queues them in batches, and after
	/// each queued message stores the last sent row as the channel's new sync point.
	/// </summary>
	private void SyncChannel(SqlCeWrapper db, CloudQueue queue, SqlCeWrapper.Products product, string serial, int serverId, int channel, string channelName, DateTime until, ref bool keepRunning)
	{
		int numRows = 0;
		int numBytes = 0;
		StringBuilder buffer = new StringBuilder();
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Encoding = new UTF8Encoding(false);
		XmlWriter xw = XmlWriter.Create(buffer, settings);
		xw.WriteStartDocument();
		xw.WriteStartElement("RainWatch");
		xw.WriteElementString("FormatVersion", FormatVersion.ToString()); 
		xw.WriteElementString("RainWatchServerProduct", ((int)product).ToString());
		xw.WriteElementString("RainWatchServerID", serial);
		xw.WriteElementString("RainWatchServerName", channelName);
		float lastData;
		float data = float.NaN;
		int lastTextId;
		int textId = -1;
		DateTime lastTime;
		DateTime rowTime = new DateTime(2010, 1, 1);
		// A changed value arriving less than 30 seconds after the last written one is dropped.
		TimeSpan minimumGap = new TimeSpan(0, 0, 30);

		// The stored time, value and text id of the last queued row are both the read start and
		// the baseline for change detection.
		db.GetAzureSyncTime(serverId, channel, out lastTime, out lastData, out lastTextId);

		var details = new List<SqlCeParameter>();
		details.Add(new SqlCeParameter("@readFrom", lastTime));
		details.Add(new SqlCeParameter("@readTo", until));

		SqlCeResultSet rs = null;

		try
		{
			// sentRows counts every row written for the channel, while numRows resets with each
			// message.
			int sentRows = 0;
			// we only want to write deltas to Azure, otherwise the data simply gets too large yet we want to preserve all deltas
			rs = db.ReadData(serverId, channel, "select [timeStamp] as i, [data] as f, [dataTextID] as t from rainsensor where [timeStamp] > @readFrom and [timeStamp] <= @readTo and synced=0 order by [timeStamp] asc",
				details);

			// Rows strictly after the stored time up to the cutoff, not yet marked synced, oldest
			// first.
			while (keepRunning && rs.Read())
			{
				rowTime = rs.GetDateTime(0);

				if (rs.IsDBNull(1))
				{
					data = float.NaN;
				}
				else
				{
					data = rs.GetFloat(1);
				}
				
				if (rs.IsDBNull(2))
				{
					textId = -1;
				}
				else
				{
					textId = rs.GetInt32(2);
				}

				bool write = true;

				// Example against a baseline of 2.5 with no text: 2.5 is skipped as unchanged; 3.0
				// ten seconds later is skipped by the gap rule; 3.0 forty-five seconds later is
				// written. Because NaN never equals NaN, the second branch is what catches two
				// missing values with the same text.
				if (lastData == data && lastTextId == -1 && textId == -1)
				{
					write = false; // data hasn't changed
				}
				else if (float.IsNaN(lastData) && float.IsNaN(data) && lastTextId == textId)
				{
					write = false; // dataTextID hasn't changed
				}
				else if (lastData == data && lastTextId == textId)
				{
					write = false;
				}
				else if (rowTime - lastTime < minimumGap)
				{
					write = false;
				}

				// Text-only rows whose text exceeds 1024 characters are not sent.
				if (write && float.IsNaN(data) && db.GetString(textId).Length > 1024)
				{
					write = false;
				}

				if (write)
				{
					// Rows with neither a number nor a text id are never written and do not move
					// the baseline.
					if (!float.IsNaN(data) || textId != -1)
					{
						WriteSensorData(db, xw, rowTime, data, textId, ref numBytes);
						numRows++;
						sentRows++;
						// A message is flushed at 100 rows or above 16000 counted characters;
						// numBytes only grows for text rows, so purely numeric batches always end
						// at 100 rows.
						if (numRows >= 100 || numBytes > 16000)
						{
							// Closes the root element; closing the writer then completes the
							// document so the buffer holds well-formed XML.
							xw.WriteEndElement();
							xw.Close();
							CloudQueueMessage message = new CloudQueueMessage(buffer.ToString());
							queue.AddMessage(message);
							// If we successfully queue the data but then don't write the timestamp we will simply copy the same data again - a bit wasteful but no harm done
							db.SetAzureSyncTime(serverId, channel, rowTime, data, textId);
							// A fresh buffer with the same header keeps each queued message
							// self-contained.
							buffer = new StringBuilder();
							xw = XmlWriter.Create(buffer, settings);
							xw.WriteStartDocument();
							xw.WriteStartElement("RainWatch");
							xw.WriteElementString("FormatVersion", FormatVersion.ToString());
							xw.WriteElementString("RainWatchServerProduct", ((int)product).ToString());
							xw.WriteElementString("RainWatchServerID", serial);
							xw.WriteElementString("RainWatchServerName", channelName);
							numRows = 0;
							numBytes = 0;
						}
						// The baseline moves only on written rows, so skipped rows are compared
						// with the last value sent, not the previous row.
						lastData = data;
						lastTextId = textId;
						lastTime = rowTime;
					}
				}
			}
			// Sends the partial last batch and records its final row as the sync point.
			if (numRows > 0)
			{
				xw.WriteEndElement();
				xw.WriteEndDocument();
				xw.Close();
				CloudQueueMessage message = new CloudQueueMessage(buffer.ToString());
				queue.AddMessage(message);
				db.SetAzureSyncTime(serverId, channel, lastTime, lastData, lastTextId);
			}
			// When no row was sent but the newest stored reading is later than the baseline and
			// carries the same value and text, that one reading is queued so its newer timestamp
			// still goes out, and it becomes the new baseline.
			if (sentRows == 0)
			{
				SqlCeWrapper.LatestData values = db.GetLatestData(serverId, channel);
				if (values != null && values.lastTimeStamp > lastTime)
				{
					if (lastData == values.data || (float.IsNaN(lastData) && !values.dataValid))
					{
						if (lastTextId == values.dataTextID)
						{
							float value;
							if (values.dataValid)
							{
								value = values.data;
							}
							else
							{
								value = float.NaN;
							}
							// Here numRows is zero, so the writer still holds only the header and
							// this message carries a single reading.
							WriteSensorData(db, xw, values.lastTimeStamp, value, values.dataTextID, ref numBytes);
							xw.WriteEndElement();
							xw.Close();

							CloudQueueMessage message = new CloudQueueMessage(buffer.ToString());
							queue.AddMessage(message);

							db.SetAzureSyncTime(serverId, channel, values.lastTimeStamp, value, values.dataTextID);
						}
					}
				}
			}
		}
		catch (System.Net.WebException)
		{
			// Each caught error releases the reader before rethrowing to the caller.
			if (rs != null)
			{
				rs.Close();
				rs.Dispose();
			}
			throw;
		}
		catch (System.Net.Sockets.SocketException)
		{
			if (rs != null)
			{
				rs.Close();
				rs.Dispose();
			}
			throw;
		}
		catch (SqlCeLockTimeoutException)
		{
			if (rs != null)
			{
				rs.Close();
				rs.Dispose();
			}
			throw;
		}
		if (rs != null)
		{
			rs.Close();
			rs.Dispose();
		}
	}

	/// <summary>
	/// Writes one SensorData element holding either numeric data or sanitised text, and adds text
	/// length to the running byte count.
	/// </summary>
	private void WriteSensorData(SqlCeWrapper db, XmlWriter writer, DateTime time, float value, int textId, ref int numBytesWritten) {
		writer.WriteStartElement("SensorData");
		// Whole seconds since 1 January of year 1; for example midnight on 1 January 2010 gives
		// 63397987200.
		writer.WriteElementString("TimeStamp", (time.Ticks / 10000000L).ToString("0"));
		if (float.IsNaN(value))
		{
			String text = db.GetString(textId);
			// Replace swaps every occurrence of the bad character, so later copies are already
			// '?'; "a\tb" becomes "a?b".
			for (int index = 0; index < text.Length; index++) {
				if (!char.IsLetterOrDigit(text[index]) && !char.IsPunctuation(text[index]) && text[index] != ' ') {
					text = text.Replace(text[index], '?');
				}
			}
			writer.WriteElementString("DataText", text);
			// Counts characters after replacement, not encoded bytes.
			numBytesWritten += text.Length;
		} 
		else
		{
			// Sends the raw IEEE 754 bit pattern as an unsigned decimal so the value round-trips
			// exactly; 1.0f is sent as 1065353216.
			uint bits = BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);
			writer.WriteElementString("Data", bits.ToString("0"));
		}
		writer.WriteEndElement();
	}
	
	/// <summary>
	/// Publishes up to 2000 alert rows still at stage 0, marking each one once it has been
	/// published.
	/// </summary>
	public bool SyncBlogEntries(SqlCeWrapper db, ref bool keepRunning)
	{
		bool result = false;
		CloudQueue queue = this.account.CreateCloudQueueClient().GetQueueReference("updatesrainwatch2");
		SqlCeCommand command = new SqlCeCommand();
		SqlCeResultSet rs = null;
		try {
			DateTime startTime = DateTime.UtcNow;
			RaiseNotification(NotificationDetails.Level.Debug, " AzureSyncQPending start");
			command.CommandText = "select top 2000  [RainWatchServerID], [timeStamp], [eventCode], [data], [latitude], [longitude], [text] from [RainAlerts] where [azureStage] = 0;";
			command.Parameters.Clear();
			rs = db.ExecuteReader(command);

			if (rs != null)
			{
				while (keepRunning && rs.Read())
				{
					int serverId = rs.GetInt32(0);
					SqlCeWrapper.Products product;
					string serial;
					db.GetProductAndSerial(serverId, out product, out serial);
					DateTime timeStamp = rs.GetDateTime(1);
					string eventCode = rs.GetString(2);
					string latitude = rs.GetString(4);
					string longitude = rs.GetString(5);
					string text = rs.GetString(6);
					string folder = rs.GetString(7);
					PublishRecord(queue, product, serial, timeStamp, eventCode, latitude, longitude, text, folder);
					// The row is marked only after PublishRecord returns, so a row whose publish
					// throws stays unmarked for the next cycle.
					db.UpdateAzureBlog(serverId, timeStamp, true);
				}
			}
			result = true;
			TimeSpan elapsed = DateTime.UtcNow - startTime;
			RaiseNotification(NotificationDetails.Level.Debug, StringTable.dgf(185107) + elapsed.TotalSeconds.ToString(StringTable.dgf(185209)) + StringTable.dgf(185156));
		}
		catch (System.Net.WebException ex)
		{
			RaiseNotification(NotificationDetails.Level.Error, "AzureSyncQ error with web:" + ex.ToString());
		}
		catch (StorageClientException ex)
		{
			RaiseNotification(NotificationDetails.Level.Error, "AzureSyncQ error with storage client: " + ex.ToString());
		}
		catch (StorageServerException ex)
		{
			RaiseNotification(NotificationDetails.Level.Error, "AzureSyncQ error with server: " + ex.ToString());
		}
		catch (System.Net.Sockets.SocketException ex)
		{
			RaiseNotification(NotificationDetails.Level.Error, "AzureSyncQ error with socket: " + ex.ToString());
		}
		if (rs != null) {
			rs.Close();
			rs.Dispose();
		}
		command.Dispose();
		return result;
	}
	
	/// <summary>
	/// Publishes a single record straight away rather than through the stored alert rows.
	/// </summary>
	public void EnqueueRecord(SqlCeWrapper.Products product, string serial, DateTime timeStamp, string eventCode, string latitude, string longitude, string text, string folder)
	{
		CloudQueue queue = this.account.CreateCloudQueueClient().GetQueueReference(StringTable.dgf(187492));
		PublishRecord(queue, product, serial, timeStamp, eventCode, latitude, longitude, text, folder);
	}
	
	/// <summary>
	/// Files are uploaded first, then the text is queued; SendChunkedMessages removes the folder at
	/// the end.
	/// </summary>
	public void PublishRecord(CloudQueue queue, SqlCeWrapper.Products product, string serial, DateTime timeStamp, string eventCode, string latitude, string longitude, string text, 
			 string folder)
	{
		UploadFilesToBlob(product, serial, timeStamp, text, folder);
		SendChunkedMessages(queue, product, serial, timeStamp, eventCode, latitude, longitude, text, folder);
	}

	// uploads the files found in the folder (except the log) to a blob container named after the server, deleting each once uploaded.
	public void UploadFilesToBlob(SqlCeWrapper.Products product, string serial, DateTime timeStamp, string text, string folder)
	{
		// Only files other than _log.txt count; with none of them, nothing is uploaded.
		bool hasFiles = false;
		string[] files = null;
		if (Directory.Exists(folder)) {
			files = Directory.GetFiles(folder);
			foreach (string file in files) {
				if (file != folder + "\\_log.txt") {
					hasFiles = true;
					break;
				}
			}
		}

		if (!hasFiles)
			return;

		string key = "rainWatchServerID=";
		// The container name is the text between the key and the next '&'; the key must not be at
		// the start and an '&' must follow. Example: text x?rainWatchServerID="AB12"&t=1 gives
		// container ab12.
		int index = text.IndexOf(key);
		if (index <= 0)
			return;

		string[] parts = text.Substring(index + key.Length).Split(new char[] { '&' });
		if (parts.Length < 2)
			return;

		String containerName = parts[0];
		containerName = containerName.ToLower();
		containerName = containerName.Replace("\"", "");

		CloudBlobContainer blobContainer = this.account.CreateCloudBlobClient().GetContainerReference(containerName);
		blobContainer.CreateIfNotExist();
		BlobRequestOptions options = new BlobRequestOptions();
		options.Timeout = new TimeSpan(0, 10, 0);

		// Each file is stored under its name relative to the folder, then deleted locally; an
		// upload that throws leaves that file in place.
		foreach (string file in files) {
			if (file != folder + "\\_log.txt") {
				string blobName = file.Substring(folder.Length + 1);
				CloudBlob blob = blobContainer.GetBlockBlobReference(blobName);
				blob.UploadFile(file, options);
				File.Delete(file);
			}
		}
	}

	public void SendChunkedMessages(CloudQueue queue, SqlCeWrapper.Products product, string serial, DateTime timeStamp, string eventCode, string latitude, string longitude, string text, 
			 string folder)
	{
		// Text goes out in chunks of at most 2730 characters; 6000 characters become chunks of
		// 2730, 2730 and 540, each in its own message.
		int chunkSize = 2730;
		int offset = 0;
		while (offset < text.Length) {
			int length = chunkSize;
			if (text.Length - offset <= chunkSize) {
				length = text.Length - offset;
			}
			String chunk = text.Substring(offset, length);
			SendMessage(queue, product, serial, timeStamp, eventCode, latitude, longitude, chunk, offset != 0);
			offset += length;
		}
		// Directory.Delete here is non-recursive, so it only succeeds once the folder is empty.
		if (File.Exists(folder + "\\q.txt"))
			File.Delete(folder + "\\q.txt");

		if (Directory.Exists(folder))
			Directory.Delete(folder);
	}

	// queues one chunk of text; continuation marks every chunk after the first.
	private void SendMessage(CloudQueue queue, SqlCeWrapper.Products product, string serial, DateTime timeStamp, string eventCode, string latitude, 
				 string longitude, string text, bool continuation) {

		StringBuilder buffer = new StringBuilder();
		XmlWriter b;
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Encoding = new UTF8Encoding(false);
		b = XmlWriter.Create(buffer, settings);
		b.WriteStartDocument();
		b.WriteStartElement("RainWatch");

		b.WriteElementString("FormatVersion", FormatVersion.ToString());         
		b.WriteElementString("RainWatchServerProduct", ((int)product).ToString());
		b.WriteElementString("RainWatchServerId", serial);

		// Inverted so later events carry smaller numbers.
		b.WriteElementString("timeStamp", ToInvertedTicks(timeStamp));

		b.WriteElementString("eventCode", eventCode);
		// Empty coordinates are replaced by fixed default values before writing.
		if (latitude == "")
		{
			latitude = "-51.725669";
		}
		b.WriteElementString("latitude", latitude);

		if (longitude == "")
		{
			longitude = "-57.8558";
		}

		b.WriteElementString("longitude", longitude);

		// good is "true" only on the first chunk, marking later chunks as continuations.
		if (continuation) {
			b.WriteElementString("good", "false");
		} else {
			b.WriteElementString("good", "true");
		}
		b.WriteStartElement("text");
		b.WriteString(text);
		b.WriteEndElement();
		b.WriteEndElement();
		b.WriteEndDocument();
		b.Close();
		
		CloudQueueMessage message = new CloudQueueMessage(buffer.ToString());
		queue.AddMessage(message);
	}

	/// <summary>
	/// Milliseconds from the given time up to the fixed epoch; a time one second before the epoch
	/// gives "1000".
	/// </summary>
	public string ToInvertedTicks(DateTime time) {
		TimeSpan k = (this.epoch - time); // 3000,1,1 - latest measurement you could possibly make.
		long x = k.Ticks / TimeSpan.TicksPerMillisecond;
		return x.ToString("0");
	}

	/// <summary>
	/// Lowercases the text, keeps a-z, 0-9 and hyphens and turns every other character into a
	/// hyphen; "Rain Gauge #2" becomes "rain-gauge--2", and accented letters also become hyphens.
	/// </summary>
	public string ToSlug(string enteredtext) {
		StringBuilder returnString;

		enteredtext = enteredtext.ToLower();

		returnString = new StringBuilder();
		foreach (char c in enteredtext) {
			if (c >= 'a' && c <= 'z') {
				returnString.Append(c);
			} else if ((c >= '0' && c <= '9') || c == '-') {
				returnString.Append(c);
			} else {
				returnString.Append('-');
			}
		}
		return returnString.ToString();
	}
}
