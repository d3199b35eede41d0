/*
 * Pushes locally recorded measurement data and blog posts from a SQL Server Compact database to
 * Azure storage queues and blobs. Synchronize runs the blog pass and then the data pass; each pass
 * walks database rows, builds XML messages, adds them to a queue ("blog" or "logdata"), and
 * reports progress and caught network or storage errors through the OnDebugText event. The data
 * pass nests three loops (systems, then parameters for each system's product, then readings for
 * each parameter) and keeps per-system, per-parameter progress in the database through
 * GetAzureSyncTime and SetAzureSyncTime, so each run resumes after the last point sent. Blog posts
 * upload attachment files to a blob container first, then send the text as chunked queue messages
 * and delete the local files. A caller-owned run flag, passed by reference into the row loops,
 * lets the caller stop the work between rows.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CommsLibrary;
using System.Xml;
using System.IO;
using Microsoft.WindowsAzure;
using Microsoft.WindowsAzure.StorageClient;
using System.Net.Sockets;
using System.Net;
using System.Data.SqlServerCe;

namespace BaseGui
{
    class WindowsAzure
    {
        private static string account = "<storage-account-name>";
		private static string key = "<storage-account-key>";
        /// <summary>
        /// Built once per instance from the static account name and key; the true argument makes
        /// the storage clients use HTTPS endpoints.
        /// </summary>
        private CloudStorageAccount cloudStorageAccount = new CloudStorageAccount(
			new StorageCredentialsAccountAndKey(account, key), true);

        /// <summary>
        /// Fixed future instant that BlogRowKey counts down to, so later posts get numerically
        /// smaller keys.
        /// </summary>
        private DateTime referenceTime = new DateTime(3000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// Written as the Version element of every DATA and BLOG message.
        /// </summary>
        private const int xmlVersion = 1;

        public delegate void DebugTextDelegate(NotificationDetails.Level level, string text);
        public event DebugTextDelegate OnDebugText;

        /// <summary>
        /// Raises OnDebugText only when a handler is attached, so logging is a no-op without
        /// subscribers.
        /// </summary>
        protected void DebugText(NotificationDetails.Level level, string text)
        {
            if(OnDebugText != null)
            {
                OnDebugText(level, text);
            }
        }

        /// <summary>
        /// Blog posts are sent before measurement data; both passes read run before each row, so
        /// clearing the caller's flag stops them after the current row.
        /// </summary>
        public void Synchronize(SqlCeWrapper sqlCe, ref bool run)
        {
            this.SynchronizeBlog(sqlCe, ref run);
            this.SynchronizeData(sqlCe, ref run);
        }

        public void SynchronizeData(SqlCeWrapper sqlCe, ref bool run)
        {
            // One queue reference is shared by every system and parameter in this pass.
            CloudQueue cloudQueue = cloudStorageAccount.CreateCloudQueueClient().GetQueueReference("logdata");

            SqlCeCommand command = new SqlCeCommand();
            SqlCeResultSet rd = null;

            try
            {
                // Upper bound for every reading sent in this run, so rows written while the sync
                // is in progress wait for the next run.
                DateTime toTimeStamp = DateTime.UtcNow;
                DebugText(NotificationDetails.Level.ctrl, "Cloud sync started");


                command.CommandText = "SELECT SystemID,ProductID,Serial FROM Systems";
                command.Parameters.Clear();
                rd = sqlCe.ExecuteReader(command);

                if(rd != null)
                {
                    int systemID;
                    string serial;
                    SqlCeWrapper.Products productID;

                    while(run && rd.Read())
                    {
                        systemID = rd.GetInt32(0);
                        productID = (SqlCeWrapper.Products)rd.GetInt32(1);
                        serial = rd.GetString(2);

                        // Serials holding placeholder or device error replies are skipped, so
                        // these systems are never synced.
                        if(serial != "Not set" && serial.IndexOf("?") < 0 && serial != "000" && serial != "Unknown command" && serial != "Unkown command")
                        {
                            bool ok = true;
                            // Any control or symbol character rejects the serial; for example
                            // "AB-12 x" passes, while a serial containing a tab or a '+' does not.
                            foreach(char c in serial)
                            {
                                if((Char.IsLetterOrDigit(c) == false) && (Char.IsPunctuation(c) == false) && (c != ' '))
                                {
                                    ok = false;
                                    break;
                                }
                            }

                            if(ok)
                            {
                                this.Synchronize(sqlCe, cloudQueue, productID, serial, systemID, toTimeStamp, ref run);
                            }
                        }
                    }
                }

                TimeSpan duration = DateTime.UtcNow - toTimeStamp;
                DebugText(NotificationDetails.Level.ctrl, "Cloud sync completed, duration: " + duration.TotalSeconds.ToString("F1") + "secs");
            }
            catch (WebException ex)
            {
                DebugText(NotificationDetails.Level.err, "WebException while synchronizing data to cloud\r\n" + ex.ToString());
            }
            catch (StorageServerException ex)
            {
                DebugText(NotificationDetails.Level.err, "StorageServerException while synchronizing blog to cloud\r\n" + ex.ToString());
            }
            catch (SocketException ex)
            {
                DebugText(NotificationDetails.Level.err, "SocketException while synchronizing data to cloud\r\n" + ex.ToString());
            }


            // The reader and command are released after the try, so they are closed on both the
            // normal and the caught-error paths.
            if (rd != null)
            {
                rd.Close();
				rd.Dispose();
            }

            command.Dispose();
        }

        /// <summary>
        /// Sends one system's data by running the per-parameter sync for each parameter that
        /// belongs to the system's product or to ProductID 0, which is shared by every product.
        /// </summary>
        private void Synchronize(SqlCeWrapper sqlCe, CloudQueue cloudQueue, SqlCeWrapper.Products productID, string serial, int systemID, DateTime toTimeStamp, ref bool run)
        {
            DebugText(NotificationDetails.Level.ctrl, "Syncing System ID " + systemID);

            SqlCeCommand command = new SqlCeCommand();
            SqlCeResultSet rd = null;

            command.CommandText =
                "SELECT ParamID,Param,Description,ParamType FROM Params WHERE ProductID=? OR ProductID=0";

            command.Parameters.AddWithValue("@ProductID", productID);
            
            try
            {
                rd = sqlCe.ExecuteReader(command);

                while (run && rd.Read())
                {
                    int paramID = rd.GetInt32(0);
                    string param = rd.GetString(1);
                    string description = rd.GetString(2);
                    int paramType = rd.GetInt32(3);

                    Synchronize(sqlCe, cloudQueue, productID, serial, systemID, paramID, param, toTimeStamp, ref run);
                }
            }
            catch (WebException ex)
            {
                if (rd != null)
                {
                    rd.Close();
                    rd.Dispose();
                }
                command.Dispose();
                throw ex;
            }

            if (rd != null)
            {
                rd.Close();
                rd.Dispose();
            }

            command.Dispose();

            DebugText(NotificationDetails.Level.ctrl, "Synced System ID " + systemID);
        }


        /// <summary>
        /// Sends the readings of one parameter recorded after its last sync time and up to
        /// toTimeStamp as DATA messages of at most 100 points, storing the new sync state after
        /// each message so a failure part-way loses no acknowledged progress.
        /// </summary>
        private void Synchronize(SqlCeWrapper sqlCe, CloudQueue cloudQueue, SqlCeWrapper.Products productID, string serial, int systemID, int paramID, string param, DateTime toTimeStamp, ref bool run)
        {
            int points = 0;
            int textSize = 0;

            // A writer over a StringBuilder is replaced after each message is sent, because a
            // closed XmlWriter cannot be reused.
            XmlWriter xmlWriter;
            StringBuilder stringBuilder = new StringBuilder();
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
            xmlWriterSettings.Encoding = new UTF8Encoding(false);
            xmlWriter = XmlWriter.Create(stringBuilder, xmlWriterSettings);

            xmlWriter.WriteStartDocument();
            xmlWriter.WriteStartElement("DATA");
            xmlWriter.WriteElementString("Version", xmlVersion.ToString());
            xmlWriter.WriteElementString("ProductID", ((int)productID).ToString());
            xmlWriter.WriteElementString("Serial", serial);
            xmlWriter.WriteElementString("Param", param);

            Dictionary<string, int> textDictionary = new Dictionary<string, int>();


            float value;
            float newValue = float.NaN;
            int textIndex;
            int newTextIndex = -1;
            DateTime timeStamp;
            DateTime newTimeStamp = new DateTime(2010, 1, 1);
            TimeSpan minimumTimeSpan = new TimeSpan(0, 0, 30);
            // Loads the last sent timestamp, value and text index for this system and parameter;
            // readings are compared against this state to drop duplicates.
            sqlCe.GetAzureSyncTime(systemID, paramID, out timeStamp, out value, out textIndex);

            bool save;
            List<SqlCeParameter> parameters = new List<SqlCeParameter>();
            parameters.Add(new SqlCeParameter("@FromTimeStamp", timeStamp));
            parameters.Add(new SqlCeParameter("@ToTimeStamp", toTimeStamp));
            SqlCeResultSet rd = null;

            // Scan parameter between timestamps earlier established
            try
            {
                // The two positional parameters bind in order to "TimeStamp > ?" and "TimeStamp <=
                // ?", so the reading at the stored sync time itself is not sent again.
                rd = sqlCe.ReadData(systemID, paramID, "WHERE TimeStamp > ? AND TimeStamp <= ? ORDER BY TimeStamp ASC", parameters);
                while (run && rd.Read())
                {
                    newTimeStamp = rd.GetDateTime(0);

                    // Column 1 holds the numeric value and column 2 a text index; a NULL in either
                    // is mapped to NaN or -1, the same markers used in the stored sync state.
                    if (rd.IsDBNull(1))
                    {
                        newValue = float.NaN;
                    }
                    else
                    {
                        newValue = rd.GetFloat(1);
                    }

                    if (rd.IsDBNull(2))
                    {
                        newTextIndex = -1;
                    }
                    else
                    {
                        newTextIndex = rd.GetInt32(2);
                    }

                    save = true;
                    // An unchanged number without text, both values NaN with the same text index,
                    // or an identical value and text are all repeats and are skipped; the second
                    // test is needed because NaN never compares equal to NaN.
                    if ((value == newValue) && (textIndex == -1) && (newTextIndex == -1))
                    {
                        save = false;
                    }
                    else if(float.IsNaN(value) && float.IsNaN(newValue) && (textIndex == newTextIndex))
                    {
                        save = false;
                    }
                    else if ((value == newValue) && (textIndex == newTextIndex))
                    {
                        save = false;
                    }
                    else if (newTimeStamp - timeStamp < minimumTimeSpan)
                    {
                        save = false;
                    }

                    // Text readings longer than 1024 characters are not sent.
                    if((save == true) && (float.IsNaN(newValue)) && (sqlCe.GetString(newTextIndex).Length > 1024))
                    {
                        save = false;
                    }

                    if (save)
                    {
                        // A reading where both the value and the text index are NULL writes no
                        // point and leaves the comparison state unchanged.
                        if ((float.IsNaN(newValue) == false) || (newTextIndex != -1))
                        {

                            xmlWriter.WriteStartElement("Point");
                            // Whole seconds since DateTime.MinValue in hex; for example 10,000,000
                            // ticks give 1 second and the string "1".
                            xmlWriter.WriteElementString("TS", (newTimeStamp.Ticks / TimeSpan.TicksPerSecond).ToString("X"));
                            if (float.IsNaN(newValue) == false)
                            {
                                // Sends the IEEE 754 bit pattern of the float in hex, so the value
                                // crosses without rounding; 1.0f becomes "3F800000".
                                uint rawValue = BitConverter.ToUInt32(BitConverter.GetBytes(newValue), 0);
                                xmlWriter.WriteElementString("F", rawValue.ToString("X"));
                            }
                            else
                            {
                                string text = sqlCe.GetString(rd.GetInt32(2));

                                // Characters that are not letters, digits, punctuation or space
                                // become '?'; for example "a+b" is sent as "a?b", because '+' is a
                                // math symbol.
                                foreach (char c in text)
                                {
                                    if ((Char.IsLetterOrDigit(c) == false) && (Char.IsPunctuation(c) == false) && (c != ' '))
                                    {
                                        text = text.Replace(c, '?');
                                    }
                                }

                                xmlWriter.WriteElementString("T", text);

                                // Counts characters, not encoded bytes, toward the 16000 limit for
                                // one message.
                                textSize += text.Length;

                            }
                            xmlWriter.WriteEndElement();

                            points++;

                            save = false;

                            // A message is sent after 100 points or once its text passes 16000
                            // characters; the inner end element closes DATA because Point was
                            // closed above.
                            if ((points >= 100) || (textSize > 16000))
                            {
                                xmlWriter.WriteEndElement();
                                xmlWriter.Close();
                                CloudQueueMessage message = new CloudQueueMessage(stringBuilder.ToString());
                                cloudQueue.AddMessage(message);
                                
                                // Update automatic sync timestamp and value
                                sqlCe.SetAzureSyncTime(systemID, paramID, newTimeStamp, newValue, newTextIndex);
                                
                                // A new buffer and writer start the next message with the same
                                // header, so every queued message can be read on its own.
                                stringBuilder = new StringBuilder();
                                xmlWriter = XmlWriter.Create(stringBuilder, xmlWriterSettings);

                                xmlWriter.WriteStartDocument();
                                xmlWriter.WriteStartElement("DATA");
                                xmlWriter.WriteElementString("Version", xmlVersion.ToString());
                                xmlWriter.WriteElementString("ProductID", ((int)productID).ToString());
                                xmlWriter.WriteElementString("Serial", serial);
                                xmlWriter.WriteElementString("Param", param);

                                points = 0;
                                textSize = 0;
                            }

                            // The comparison state advances only on a saved point, so readings
                            // skipped after the last flush are read and compared again on the next
                            // run.
                            value = newValue;
                            textIndex = newTextIndex;
                            timeStamp = newTimeStamp;
                        }
                    }
                }

                // Sends the last partial message and stores the state of its final point, which at
                // this point equals the current value, text index and timestamp.
                if(points > 0)
                {
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndDocument();
                    xmlWriter.Close();
                    CloudQueueMessage message = new CloudQueueMessage(stringBuilder.ToString());
                    cloudQueue.AddMessage(message);

                    // Update automatic sync timestamp and value
                    sqlCe.SetAzureSyncTime(systemID, paramID, timeStamp, value, textIndex);
                    points = 0;
                }
            }
            catch (WebException ex)
            {
                if (rd != null)
                {
                    rd.Close();
                    rd.Dispose();
                }
                textDictionary.Clear();
                throw ex;
            }
            catch (SocketException ex)
            {
                if (rd != null)
                {
                    rd.Close();
                    rd.Dispose();
                }
                textDictionary.Clear();
                throw ex;
            }
            catch (SqlCeLockTimeoutException)
            {
            }

            if (rd != null)
            {
                rd.Close();
                rd.Dispose();
            }

            textDictionary.Clear();
        }

        /// <summary>
        /// Splits a DATA message into two valid messages at the first Point starting at or after
        /// the midpoint, copying the header into both halves.
        /// </summary>
        private void SplitMessage(string message, out string message1, out string message2)
        {
            // The text before the first Point is the header (declaration, DATA start tag, Version,
            // ProductID, Serial, Param).
            int index1 = message.IndexOf("<Point>");

            message1 = message.Substring(0, index1);
            message2 = message1;

            // Requires a Point tag at or after the midpoint; if none is found IndexOf returns -1
            // and the Substring below throws ArgumentOutOfRangeException.
            int index2 = message.IndexOf("<Point>", message.Length / 2);

            // For example with a header ending at 120 and a split point at 510 in a 1000-character
            // message, message1 is characters 0 to 509 plus "</DATA>", and message2 is characters
            // 0 to 119 plus 510 to 999, which keeps the original closing tag.
            message1 = message1 + message.Substring(index1, index2 - index1);
            message1 = message1 + "</DATA>";

            message2 = message2 + message.Substring(index2, message.Length - index2);
        }


        /// <summary>
        /// Sends every unsynced blog post, oldest first, and marks each as synced only after it has
        /// been posted, so a failed post stays unsynced and is retried on the next run.
        /// </summary>
        public void SynchronizeBlog(SqlCeWrapper sqlCe, ref bool run)
        {
            CloudQueue blogCloudQueue = cloudStorageAccount.CreateCloudQueueClient().GetQueueReference("blog");

            SqlCeCommand command = new SqlCeCommand();
            SqlCeResultSet rd = null;

            try
            {
                DateTime toTimeStamp = DateTime.UtcNow;
                DebugText(NotificationDetails.Level.ctrl, "Cloud blog sync started");

                command.CommandText = "SELECT SystemID,TimeStamp,Synced,Username,Subject,ReplyID,Content,Path FROM AzureBlog WHERE Synced=0 ORDER BY TimeStamp ASC";
                command.Parameters.Clear();
                rd = sqlCe.ExecuteReader(command);

                if (rd != null)
                {
                    while (run && rd.Read())
                    {
                        int systemID = rd.GetInt32(0);

                        string serial;
                        SqlCeWrapper.Products productID;
                        // The post's row holds only the system ID, so the product and serial used
                        // in the messages and container name are looked up per post.
                        sqlCe.GetProductAndSerial(systemID, out productID, out serial);

                        DateTime timeStamp = rd.GetDateTime(1);
                        string username = rd.GetString(3);
                        string subject = rd.GetString(4);
                        string replyID = rd.GetInt32(5).ToString();
                        string content = rd.GetString(6);
                        string path = rd.GetString(7);

                        this.PostBlog(blogCloudQueue, productID, serial, timeStamp, username, subject, replyID, content, path);

                        // The post row is identified by its system ID and timestamp.
                        sqlCe.UpdateAzureBlog(systemID, timeStamp, true);
                    }
                }

                TimeSpan duration = DateTime.UtcNow - toTimeStamp;
                DebugText(NotificationDetails.Level.ctrl, "Cloud blog sync completed, duration: " + duration.TotalSeconds.ToString("F1") + "secs");
            }
            catch (WebException ex)
            {
                DebugText(NotificationDetails.Level.err, "WebException while synchronizing blog to cloud\r\n" + ex.ToString());
            }
            catch (StorageClientException ex)
            {
                DebugText(NotificationDetails.Level.err, "StorageClientException while synchronizing blog to cloud\r\n" + ex.ToString());
            }
            catch (StorageServerException ex)
            {
                DebugText(NotificationDetails.Level.err, "StorageServerException while synchronizing blog to cloud\r\n" + ex.ToString());
            }
            catch (SocketException ex)
            {
                DebugText(NotificationDetails.Level.err, "SocketException while synchronizing blog to cloud\r\n" + ex.ToString());
            }


            if (rd != null)
            {
                rd.Close();
                rd.Dispose();
            }

            command.Dispose();
        }

        /// <summary>
        /// Convenience overload that resolves the "blog" queue itself for a single post.
        /// </summary>
        public void PostBlog(SqlCeWrapper.Products productID, string serial, DateTime timeStamp, string userName, string subject, string replyID, string content, string path)
        {
            CloudQueue blobCloudQueue = cloudStorageAccount.CreateCloudQueueClient().GetQueueReference("blog");

            PostBlog(blobCloudQueue, productID, serial, timeStamp, userName, subject, replyID, content, path);
        }

        /// <summary>
        /// Attachments are uploaded and deleted before the content is sent, because PostBlogContent
        /// finishes by deleting the post directory, which must be empty by then.
        /// </summary>
        public void PostBlog(CloudQueue blobCloudQueue, SqlCeWrapper.Products productID, string serial, DateTime timeStamp, string userName, string subject, string replyID, string content, string path)
        {
            PostBlogAttachments(productID, serial, timeStamp, path);
            PostBlogContent(blobCloudQueue, productID, serial, timeStamp, userName, subject, replyID, content, path);
        }

        /// <summary>
        /// Uploads every file in the post directory except post.html to a blob container named from
        /// the serial and the post's row key, deleting each local file after its upload.
        /// </summary>
        public void PostBlogAttachments(SqlCeWrapper.Products productID, string serial, DateTime timeStamp, string path)
        {
            bool attachmentFound = false;
            string[] filenames = null;

            if(Directory.Exists(path))
            {
                filenames = Directory.GetFiles(path);
                foreach (string filename in filenames)
                {
                    // Directory.GetFiles returns paths that begin with path as given, so this
                    // plain case-sensitive comparison is what picks out the post body file.
                    if (filename != path + "\\post.html")
                    {
                        attachmentFound = true;
                        break;
                    }
                }
            }

            if (attachmentFound)
            {
                // For example serial "SN 42" and row key "3E8" give the container name
                // "sn-42-3e8".
                string containerName = ToBlobContainerName(serial) + "-" + this.BlogRowKey(timeStamp);
                containerName = containerName.ToLower();
                containerName = containerName.Replace(" ", "");

                CloudBlobContainer blobContainer = cloudStorageAccount.CreateCloudBlobClient().GetContainerReference(containerName);
                // Every attachment of a post goes into a container that is unique to that post's
                // serial and timestamp.
                blobContainer.CreateIfNotExist();

                BlobRequestOptions options = new BlobRequestOptions();

                // Each upload may run for up to 10 minutes.
                options.Timeout = new TimeSpan(0, 10, 0);
                
                foreach (string filename in filenames)
                {
                    if (filename != path + "\\post.html")
                    {
                        // The blob name is the file name relative to the post directory, dropping
                        // the path and its backslash.
                        string name = filename.Substring(path.Length + 1);

                        blobContainer.GetBlockBlobReference(name).UploadFile(filename, options); 
                       
                        File.Delete(filename);
                    }
                }
            }
        }

        /// <summary>
        /// Sends the post text as one or more BLOG messages of at most 2730 characters, then
        /// removes the local body file and the post directory.
        /// </summary>
        public void PostBlogContent(CloudQueue blobCloudQueue, SqlCeWrapper.Products productID, string serial, DateTime timeStamp, string userName, string subject, string replyID, string content, string path)
        {
            int chunkStart = 0;
            // 3072 seems to be too big to pass through messagin system, although some could make a direct connection and upload them successfully.
            // By LaserFiche system have a limit of around 2750 bytes on their API.
            int chunkSize = 2730;

            // Send chunks until whole content has been sent
            while (chunkStart < content.Length)
            {
                int remaining;
                int blockSize;

                remaining = content.Length - chunkStart;

                if (remaining > chunkSize)
                {
                    blockSize = chunkSize;
                }
                else
                {
                    blockSize = remaining;
                }

                string subContent = content.Substring(chunkStart, blockSize);

                // Send chunk to servers
                this.PostBlogContentChunk(blobCloudQueue, productID, serial, timeStamp, userName, subject, replyID, subContent, chunkStart != 0);

                chunkStart += blockSize;
            }

            // Delete local copy
            if(File.Exists(path + "\\Post.html"))
            {
                File.Delete(path + "\\Post.html");
            }

            // Delete empty container
            if(Directory.Exists(path))
            {
                // Directory.Delete without recursion fails on a directory that still holds files,
                // so it relies on the attachments having been deleted first.
                Directory.Delete(path);
            }
        }

        /// <summary>
        /// Builds and queues one BLOG message; all chunks of a post carry the same TS row key,
        /// which together with Continuation lets them be joined in order.
        /// </summary>
        private void PostBlogContentChunk(CloudQueue blobCloudQueue, SqlCeWrapper.Products productID, string serial, DateTime timeStamp, string userName, string subject, string replyID, string content, bool continuation)
        {
            StringBuilder stringBuilder = new StringBuilder();

            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
            xmlWriterSettings.Encoding = new UTF8Encoding(false);

            XmlWriter xmlWriter = XmlWriter.Create(stringBuilder, xmlWriterSettings);

            xmlWriter.WriteStartDocument();
            xmlWriter.WriteStartElement("BLOG");
            xmlWriter.WriteElementString("Version", xmlVersion.ToString());

            xmlWriter.WriteElementString("ProductID", ((int)productID).ToString());
            xmlWriter.WriteElementString("Serial", serial);
            xmlWriter.WriteElementString("TS", BlogRowKey(timeStamp));
            xmlWriter.WriteElementString("UserName", userName);

            // Empty subjects and reply IDs are sent as "None" and "-1", so these elements are
            // never empty.
            if (subject == "")
            {
                subject = "None";
            }

            xmlWriter.WriteElementString("Subject", subject);

            if (replyID == "")
            {
                replyID = "-1";
            }

            xmlWriter.WriteElementString("ReplyID", replyID);

            if (continuation)
            {
                xmlWriter.WriteElementString("Continuation", "1");
            }
            else
            {
                xmlWriter.WriteElementString("Continuation", "0");
            }

            xmlWriter.WriteStartElement("Content");
            // WriteString escapes characters such as '<' and '&', so the escaped message can be
            // longer than the chunk's character count.
            xmlWriter.WriteString(content);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndDocument();
            xmlWriter.Close();

            CloudQueueMessage message = new CloudQueueMessage(stringBuilder.ToString());
            blobCloudQueue.AddMessage(message);
        }

        /// <summary>
        /// Milliseconds from the timestamp to the reference time, in hex; a timestamp one second
        /// before the reference time gives 1000, written as "3E8".
        /// </summary>
        public string BlogRowKey(DateTime timeStamp)
        {
            return ((referenceTime - timeStamp).Ticks / TimeSpan.TicksPerMillisecond).ToString("X");
        }

        /// <summary>
        /// Lowercases the text and replaces every character outside a to z, 0 to 9 and '-' with
        /// '-'; for example "AB 12_x" becomes "ab-12-x".
        /// </summary>
        public string ToBlobContainerName(string text)
        {
            text = text.ToLower();

            StringBuilder stringBuilder = new StringBuilder();
            foreach (char c in text)
            {
                if((c >= 'a') && (c <= 'z') || (c >= '0') && (c <= '9') || ((c == '-')))
                {
                    stringBuilder.Append(c);        
                }
                else
                {
                    stringBuilder.Append('-');
                }
            }
            return stringBuilder.ToString();
        }
    }
}
