/*
 * Fetches a connected logger's history from a web service and writes it into the local store
 * through dataLogger.sqlCe. SendNextQuery works as a small state machine over SyncState. In
 * warm-start mode with an intranet connection, it either sends a latest-values query for the whole
 * device or takes one range request built by QueueRange. Replies arrive through
 * WebResponseCallback: latest-values rows are written at once, while range replies are queued for
 * ProcessCompletedRequests. Each non-null reply resets the state and sends the next query.
 * queueLock guards the queues that callers and callbacks share, and a connection change clears the
 * queued and processed lists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using BaseGui;

/// <summary>
/// Holds one outstanding web query at a time, tracked by query, plus the range requests around it.
/// </summary>
class DataSyncManager
{
    private DataLogger dataLogger;
    /// <summary>
    /// None means idle, Pending means a latest-values query is out, and Sending means a range query
    /// for currentQuery is out.
    /// </summary>
    private enum SyncState
    {
        None,
        Pending,
        Sending
    }
    /// <summary>
    /// Named like a local in SendNextQuery, so it is always reached as this.query there.
    /// </summary>
    private SyncState query;
    private WebServiceForm webServiceForm;
    /// <summary>
    /// Set from beginStartTime after a latest-values reply is handled, and sent as st on the next
    /// such query. Its default year is 1, so the first query omits st.
    /// </summary>
    private DateTime startTime;
    /// <summary>
    /// Send time of the last latest-values query, used for both the 30 s timeout and the 120 s
    /// interval. It starts at DateTime.MinValue, so the first check is due at once.
    /// </summary>
    private DateTime beginStartTime;
    private delegate void SyncCompletedHandler();
    /// <summary>
    /// Largest span in days of one range request. Longer ranges are split, and merges beyond it are
    /// refused.
    /// </summary>
    private const int maxDays = 90;
    /// <summary>
    /// Once true, SendNextQuery never sends the latest-values query again. It is set when a query
    /// times out or a range query gets a null reply.
    /// </summary>
    private bool oldDataComplete;
    private object queueLock = new object();
    /// <summary>
    /// One parameter's time range. Response is filled only when a reply with 0 or 2 columns arrives
    /// for it.
    /// </summary>
    private class SyncRequest
    {
        public string ParamName;
        public DateTime Start;
        public DateTime End;
        public WebServiceForm.Response Response;
    }

    /// <summary>
    /// Ranges waiting to be sent, in FIFO order.
    /// </summary>
    private Queue<SyncRequest> requestQueue = new Queue<SyncRequest>();
    /// <summary>
    /// Range requests whose 2-column reply is waiting for ProcessCompletedRequests.
    /// </summary>
    private Queue<SyncRequest> respProcessQueue = new Queue<SyncRequest>();
    /// <summary>
    /// Ranges already answered or abandoned. QueueRange checks this list so they are not fetched
    /// again.
    /// </summary>
    private List<SyncRequest> respProcessedList = new List<SyncRequest>();
    private SyncRequest currentQuery;

    /// <summary>
    /// Exposes oldDataComplete under another name, so it turns true after a timeout or a failed
    /// range query.
    /// </summary>
    public bool RetryRequested
    {
        get { return oldDataComplete; }
    }

    /// <summary>
    /// Subscribes to connection changes, then creates and shows a minimized WebServiceForm with
    /// error popups off. All replies come back through ResponseEvent.
    /// </summary>
    public DataSyncManager(DataLogger logger)
    {
        this.dataLogger = logger;
        dataLogger.connectionEvent += new DataLogger.ConnectionDelegate(ConnectionCallback);
        webServiceForm = new WebServiceForm();
        webServiceForm.showFormOnError = false;
        webServiceForm.WindowState = System.Windows.Forms.FormWindowState.Minimized;
        webServiceForm.ResponseEvent += new WebServiceForm.ResponseDelegate(WebResponseCallback);
        webServiceForm.Show();
    }

    /// <summary>
    /// Runs on any connection change, whatever the arguments are. respProcessQueue and an in-flight
    /// currentQuery are left as they are.
    /// </summary>
    private void ConnectionCallback(bool connected, string connectionType, int portNum)
    {
        lock (queueLock)
        {
            requestQueue.Clear();
            respProcessedList.Clear();
        }
    }

    /// <summary>
    /// Chooses and builds the URL under the lock, but sends it after releasing the lock.
    /// </summary>
    public void SendNextQuery()
    {
        string query = null;

        lock (queueLock)
        {
            if ((dataLogger.connectionMode == DataLogger.ConnectionModes.WarmStart)
                && DataLogger.connectedToIntranet)
            {
                // A latest-values query with no answer for over 30 s is abandoned. Setting
                // oldDataComplete also stops any later ones.
                if (this.query == SyncState.Pending)
                {
                    TimeSpan dt = DateTime.UtcNow - beginStartTime;
                    if (dt.TotalSeconds > 30)
                    {
                        this.query = SyncState.None;
                        oldDataComplete = true;
                    }
                }

                if (this.query == SyncState.None)
                {
                    TimeSpan dt = DateTime.UtcNow - beginStartTime;
                    // The latest-values query beats the range queue. If it was last sent at
                    // 10:00:00, a call at 10:01:59 serves the range queue, and a call at 10:02:00
                    // sends it again.
                    if (!oldDataComplete && dt.TotalSeconds >= 120)
                    {
                        query = "http://www.datahost.example/WebService1/WarmStartTime.asmx/GetWarmStartTime?r=" + (int)dataLogger.productID + "&sn=" + dataLogger.serialNumber;

                        if (startTime.Year > 1900)
                        {
                            query += "&st=" + startTime.ToString((IFormatProvider)DateTimeFormatInfo.InvariantInfo) + "&pn=1";
                        }

                        beginStartTime = DateTime.UtcNow;
                        this.query = SyncState.Pending;
                    }
                    else if (requestQueue.Count > 0)
                    {
                        // The dequeued request stays in currentQuery until a reply or a null
                        // response settles it.
                        currentQuery = requestQueue.Dequeue();

                        query = "http://www.datahost.example/WebService1/WarmStartTime.asmx/GetRegisterDataSetJSON?r=" + (int)dataLogger.productID + "&sn=" + dataLogger.serialNumber
                            + "&pn=" + currentQuery.ParamName
                            + "&st=" + currentQuery.Start.ToString((IFormatProvider)DateTimeFormatInfo.InvariantInfo)
                            + "&t2=" + currentQuery.End.ToString((IFormatProvider)DateTimeFormatInfo.InvariantInfo)
                            + "&pn=1";

                        this.query = SyncState.Sending;
                    }
                }
            }
        }

        if (query != null)
        {
            webServiceForm.SendQuery(query);
        }            
    }

    /// <summary>
    /// Trims or drops the range against what is already processed, awaiting processing, in flight
    /// and queued, then enqueues what remains. An empty or reversed range (t1 &gt;= t2) is ignored.
    /// Non-UTC inputs are converted, so all comparisons use UTC.
    /// </summary>
    public void QueueRange(string paramName, DateTime t1, DateTime t2)
    {
        if (t1 >= t2)
            return;

        if (t1.Kind != DateTimeKind.Utc)
            t1 = t1.ToUniversalTime();

        if (t2.Kind != DateTimeKind.Utc)
            t2 = t2.ToUniversalTime();

        lock (queueLock)
        {
            bool alreadyQueued = false;
            foreach (SyncRequest q in respProcessedList)
            {
                if (q.ParamName == paramName)
                {
                    // A range inside an existing one counts as covered only if it is longer than
                    // half of it. Inside 0–10 days, 2–9 (7 > 5) is dropped, but 4–6 goes on and is
                    // queued again. A range spanning an existing one on both sides matches no
                    // branch and is kept whole.
                    if (t1 >= q.Start && t2 <= q.End)
                    {
                        TimeSpan tsh1 = t2 - t1;
                        TimeSpan tsh2 = q.End - q.Start;
                        if (tsh1.TotalMinutes > tsh2.TotalMinutes / 2)
                        {
                            alreadyQueued = true;
                            break;
                        }
                    }
                    else if (t1 < q.Start && t2 > q.Start && t2 <= q.End)
                    {
                        // Overlap on the left is cut back to the existing start. Overlap on the
                        // right, below, starts at the existing end.
                        t2 = q.Start;
                    }
                    else if (t1 < q.End && t2 > q.End && t1 >= q.Start)
                    {
                        t1 = q.End;
                    }
                }
            }

            if (!alreadyQueued)
            {
                foreach (SyncRequest q in respProcessQueue)
                {
                    if (q.ParamName == paramName)
                    {
                        if (t1 >= q.Start && t2 <= q.End)
                        {
                            TimeSpan tsh1 = t2 - t1;
                            TimeSpan tsh2 = q.End - q.Start;
                            if (tsh1.TotalMinutes > tsh2.TotalMinutes / 2)
                            {
                                alreadyQueued = true;
                                break;
                            }
                        }
                        else if (t1 < q.Start && t2 > q.Start && t2 <= q.End)
                        {
                            t2 = q.Start;
                        }
                        else if (t1 < q.End && t2 > q.End && t1 >= q.Start)
                        {
                            t1 = q.End;
                        }
                    }
                }
            }

            if (!alreadyQueued)
            {
                // The state is checked first because currentQuery is only meaningful while
                // Sending.
                if (this.query == SyncState.Sending && currentQuery.ParamName == paramName)
                {
                    if (t1 >= currentQuery.Start && t2 <= currentQuery.End)
                    {
                        TimeSpan tsh1 = t2 - t1;
                        TimeSpan tsh2 = currentQuery.End - currentQuery.Start;
                        if (tsh1.TotalMinutes > tsh2.TotalMinutes / 2)
                        {
                            alreadyQueued = true;
                        }
                    }
                    else if (t1 < currentQuery.Start && t2 > currentQuery.Start && t2 <= currentQuery.End)
                    {
                        t2 = currentQuery.Start;
                    }
                    else if (t1 < currentQuery.End && t2 > currentQuery.End && t1 >= currentQuery.Start)
                    {
                        t1 = currentQuery.End;
                    }
                }
            }

            if (!alreadyQueued)
            {
                // Queued requests are extended rather than trimmed when the merged span stays
                // within maxDays. For example, queued days 10–40 plus a new 0–20 gives q.End − t1
                // = 40 days, so q.Start becomes 0 and nothing new is queued.
                foreach (SyncRequest q in requestQueue)
                {
                    if (q.ParamName == paramName)
                    {
                        if (t1 >= q.Start && t2 <= q.End)
                        {
                            TimeSpan tsh1 = t2 - t1;
                            TimeSpan tsh2 = q.End - q.Start;
                            if (tsh1.TotalMinutes > tsh2.TotalMinutes / 2)
                            {
                                alreadyQueued = true;
                                break;
                            }
                        }
                        else if (t1 < q.Start && t2 > q.Start && t2 <= q.End)
                        {
                            TimeSpan tsh = q.End - t1;
                            if (tsh.TotalDays <= maxDays)
                            {
                                q.Start = t1;
                                alreadyQueued = true;
                                break;
                            }
                            else
                            {
                                // The merge would exceed maxDays, so only the part before the
                                // queued range is kept.
                                t2 = q.Start;
                            }
                        }
                        else if (t1 < q.End && t2 > q.End && t1 >= q.Start)
                        {
                            TimeSpan tsh = t2 - q.Start;
                            if (tsh.TotalDays <= maxDays)
                            {
                                q.End = t2;
                                alreadyQueued = true;
                                break;
                            }
                            else
                            {
                                t1 = q.End;
                            }
                        }
                    }
                }
            }

            if (!alreadyQueued)
            {
                TimeSpan dt = t2 - t1;
                if (dt.TotalDays <= maxDays)
                {
                    SyncRequest odq = new SyncRequest();
                    odq.ParamName = paramName;
                    odq.Start = t1;
                    odq.End = t2;
                    requestQueue.Enqueue(odq);
                }
                else
                {
                    // Splits from the newest end backward, so the newest chunk is fetched first.
                    // For 200 days from day 0, the chunks are 110–200, 20–110 and 0–20.
                    DateTime t = t2;
                    while (t > t1)
                    {
                        DateTime newT = t.AddDays(-maxDays);
                        if (newT < t1)
                            newT = t1;

                        SyncRequest odq = new SyncRequest();
                        odq.ParamName = paramName;
                        odq.Start = newT;
                        odq.End = t;
                        requestQueue.Enqueue(odq);

                        t = newT;
                    }
                }
            }
        }
    }

    /// <summary>
    /// True if the parameter is in flight, queued or waiting to be processed. Processed requests in
    /// respProcessedList do not count.
    /// </summary>
    public bool HasPending(string paramName)
    {
        bool alreadyQueued = false;

        lock (queueLock)
        {
            // An in-flight match still scans requestQueue, but the result stays true either way.
            if (this.query == SyncState.Sending && currentQuery.ParamName == paramName)
            {
                alreadyQueued = true;
            }

            foreach (SyncRequest q in requestQueue)
            {
                if (q.ParamName == paramName)
                {
                    alreadyQueued = true;
                    break;
                }
            }

            if (!alreadyQueued)
            {
                foreach (SyncRequest q in respProcessQueue)
                {
                    if (q.ParamName == paramName)
                    {
                        alreadyQueued = true;
                        break;
                    }
                }
            }
        }

        return alreadyQueued;
    }

    /// <summary>
    /// A non-null reply is matched to its request by URL prefix and column count. A null reply is
    /// handled according to the current state.
    /// </summary>
    private void WebResponseCallback(WebServiceForm.Response resp)
    {
        if (resp != null)
        {
            // Latest-values rows have three columns: parameter name, value and timestamp.
            if (resp.query.StartsWith("http://www.datahost.example/WebService1/WarmStartTime.asmx/GetWarmStartTime?r="+((int)dataLogger.productID)+"&sn=" + dataLogger.serialNumber)
                && resp.columns == 3)
            {
                for (int i = 0; i < resp.rows; i++)
                {
                    string paramName = resp.data[i, 0];
                    // An unknown name is first saved as a new parameter and looked up again. If it
                    // is still -1, the row is skipped.
                    int paramID = dataLogger.sqlCe.GetParamID(dataLogger.productID, paramName);
                    if (paramID == -1)
                    {
                        dataLogger.sqlCe.SaveParam(dataLogger.productID, paramName, "", 1, true);
                        paramID = dataLogger.sqlCe.GetParamID(dataLogger.productID, paramName);
                    }

                    string paramValStr = resp.data[i, 1];
                    float paramVal;
                    // Non-numeric values leave paramVal at 0 and are written as strings. The
                    // stored sync time then carries the string's ID instead.
                    bool numeric = Single.TryParse(paramValStr, NumberStyles.Any,
                        CultureInfo.InvariantCulture, out paramVal);
                    DateTime timestamp = ParseTime(resp.data[i, 2]);

                    if (paramID != -1)
                    {
                        SqlCeWrapper.LatestData ld = dataLogger.sqlCe.GetLatestData(dataLogger.systemID, paramID);
                        // Only values newer than the latest local sample are stored, so repeated
                        // replies do not duplicate rows.
                        if ((ld == null || timestamp > ld.lastTimeStamp))
                        {
                            DateTime azureTimestamp;
                            float azureVal;
                            int azureStringID;

                            // The stored sync time moves forward only. It is set when none exists
                            // or when this timestamp is later.
                            if (!dataLogger.sqlCe.GetAzureSyncTime(dataLogger.systemID, paramID, out azureTimestamp, out azureVal, out azureStringID)
                                || timestamp > azureTimestamp)
                            {
                                int stringID;
                                if (!numeric)
                                    stringID = dataLogger.sqlCe.GetStringID(paramValStr);
                                else
                                    stringID = -1;

                                dataLogger.sqlCe.SetAzureSyncTime(dataLogger.systemID, paramID, timestamp, paramVal, 
                                    stringID);
                            }


                            if (numeric)
                            {
                                dataLogger.sqlCe.WriteData(dataLogger.systemID, paramID,
                                    timestamp, paramVal);
                            }
                            else
                            {
                                dataLogger.sqlCe.WriteData(dataLogger.systemID, paramID,
                                    timestamp, paramValStr);
                            }
                        }
                    }
                }
                dataLogger.SetNewDataEvent(NewData.Type.OldDataAllParams);
                // The next latest-values query asks from the moment this one was sent.
                startTime = beginStartTime;
            }
            else if (currentQuery != null)
            {
                // The prefix includes currentQuery's parameter name, so a late reply for another
                // parameter is ignored here.
                string reqStart = "http://www.datahost.example/WebService1/WarmStartTime.asmx/GetRegisterDataSetJSON?r="+((int)dataLogger.productID).ToString() + "&sn=" + dataLogger.serialNumber+"&pn=" + currentQuery.ParamName;
                if (resp.query.StartsWith(reqStart))
                {
                    // Two columns mean timestamp and value rows, which are deferred to
                    // ProcessCompletedRequests. Zero columns mean no data, so the request is
                    // marked processed at once and listeners are told. Any other count is dropped.
                    if (resp.columns == 2)
                    {
                        lock (queueLock)
                        {
                            currentQuery.Response = resp;
                            respProcessQueue.Enqueue(currentQuery);
                        }
                    }
                    else if (resp.columns == 0)
                    {
                        lock (queueLock)
                        {
                            currentQuery.Response = resp;
                            respProcessedList.Add(currentQuery);
                        }

                        NewData nd = new NewData();
                        nd.type = NewData.Type.OldDataOneParam;
                        nd.param = currentQuery.ParamName;
                        dataLogger.SetNewDataEvent(nd);
                    }
                }
            }

            // Each reply, matched or not, frees the slot and starts the next query, so queries
            // chain one after another.
            this.query = SyncState.None;
            SendNextQuery();
        }
        else if (this.query == SyncState.Pending)
        {
            TimeSpan dt = DateTime.UtcNow - beginStartTime;
            if (dt.TotalSeconds > 30)
            {
                this.query = SyncState.None;
                oldDataComplete = true;
                SendNextQuery();
            }
        }
        else if (this.query == SyncState.Sending)
        {
            if (currentQuery != null)
            {
                oldDataComplete = true;
                respProcessedList.Add(currentQuery);
                this.query = SyncState.None;

                NewData nd = new NewData();
                nd.type = NewData.Type.OldDataOneParam;
                nd.param = currentQuery.ParamName;
                dataLogger.SetNewDataEvent(nd);
            }

            SendNextQuery();
        }
    }

    /// <summary>
    /// Handles at most one queued response per call, so the caller must keep calling it to drain
    /// respProcessQueue.
    /// </summary>
    internal void ProcessCompletedRequests()
    {
        SyncRequest query = null;

        lock (queueLock)
        {
            if (respProcessQueue.Count > 0)
            {
                query = respProcessQueue.Dequeue();
                // Moved to the processed list before writing, so QueueRange already sees it as
                // covered.
                respProcessedList.Add(query);
            }
        }

        if (query != null)
        {
            int paramID = dataLogger.sqlCe.GetParamID(dataLogger.productID, query.ParamName);
            // A first cell of "null" means the service had no data for the range.
            if (paramID != -1 && query.Response.rows > 0 && query.Response.data[0, 0] != "null")
            {
                // The last row supplies the candidate sync time and value.
                string paramValStr = query.Response.data[query.Response.rows - 1, 1];
                float paramVal;

                bool numeric = Single.TryParse(paramValStr, NumberStyles.Any,
                    CultureInfo.InvariantCulture, out paramVal);
                DateTime paramTimestamp = ParseTime(query.Response.data[query.Response.rows - 1, 0]);

                int stringID;
                if (!numeric)
                    stringID = dataLogger.sqlCe.GetStringID(paramValStr);
                else
                    stringID = -1;

                DateTime azureTimestamp;
                float azureVal;
                int azureStringID;
                // Unlike the latest-values path, the sync time is updated only when one is already
                // stored and this timestamp is later.
                if (dataLogger.sqlCe.GetAzureSyncTime(dataLogger.systemID, paramID, out azureTimestamp, out azureVal, out azureStringID)
                    && paramTimestamp > azureTimestamp)
                {
                    dataLogger.sqlCe.SetAzureSyncTime(dataLogger.systemID, paramID, paramTimestamp, paramVal,
                        stringID);
                }

                // Every row is written, including the last one used above for the sync time.
                for (int i = 0; i < query.Response.rows; i++)
                {
                    paramValStr = query.Response.data[i, 1];
                    numeric = Single.TryParse(paramValStr, NumberStyles.Any,
                        CultureInfo.InvariantCulture, out paramVal);
                    paramTimestamp = ParseTime(query.Response.data[i, 0]);
                    if (numeric)
                    {
                        dataLogger.sqlCe.WriteData(dataLogger.systemID, paramID,
                            paramTimestamp, paramVal);
                    }
                    else
                    {
                        dataLogger.sqlCe.WriteData(dataLogger.systemID, paramID,
                            paramTimestamp, paramValStr);
                    }
                }
            }

            // Listeners are notified even when the parameter was unknown or the reply held no
            // data.
            NewData nd = new NewData();
            nd.type = NewData.Type.OldDataOneParam;
            nd.param = query.ParamName;
            dataLogger.SetNewDataEvent(nd);
        }
    }

    /// <summary>
    /// A trailing "(UTC)" (5 characters) is stripped, and the result is marked Utc without shifting
    /// its ticks. Other strings are parsed with the invariant culture and keep an unspecified Kind.
    /// DateTime.Parse throws on text it cannot read.
    /// </summary>
    private DateTime ParseTime(string timeStr)
    {
        bool utc = false;

        if (timeStr.EndsWith("(UTC)"))
        {
            utc = true;
            timeStr = timeStr.Substring(0, timeStr.Length - 5);
        }

        DateTime time = DateTime.Parse(timeStr, (IFormatProvider)DateTimeFormatInfo.InvariantInfo);
        if (utc)
        {
            time = new DateTime(time.Ticks, DateTimeKind.Utc);
        }

        return time;
    }
}

