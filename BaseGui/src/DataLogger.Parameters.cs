/*
 * Runs the background logging loop for a DataLogger and keeps its parameter list in step with the
 * device and the SQL CE database. LogLoop works one of two ways. In non-EP modes it polls the
 * parameters, sleeping between passes. In EP and XML modes it checks the port for pushed
 * notifications and detects new data when paramsList.timeStamp advances. Either way it writes
 * changes to the database, hands paramsList to newDataHandler and watches for connection
 * time-outs. LoadHelp fetches the device's help listing, from a checksummed database cache or from
 * the device under an extended mutex timeout. ParseHelpList and SyncParamsWithDatabase then turn
 * that listing into rows of the params table, and LoadParamsFromDatabase rebuilds paramsList from
 * them. The flags runLogThread, reconnect, rereadParams and collectingData are read on every pass
 * and stop or steer the loop.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Data.SqlServerCe;
using CommsLibrary;
using System.Threading;
using System.Windows.Forms;
using System.Globalization;
using System.ComponentModel;

namespace BaseGui
{
    public partial class DataLogger
    {
        /// <summary>
        /// Runs until the port disconnects or runLogThread, reconnect or rereadParams changes.
        /// After the loop ends, connectionHandler is always told the connection is down.
        /// </summary>
        private void LogLoop()
        {
            // cycleCounter counts only passes that polled or found new data, starting from zero
            // for each run of the loop.
            cycleCounter = 0;
            string reply;
            // Before the loop starts, XML modes get a start command and EP modes get "umon" with
            // the EP period.
            if (connectionMode == ConnectionModes.XmlEthernet || connectionMode == ConnectionModes.XmlUsb)
            {
                iSerial.SendCommand(StringLookup.dgf(114949));
            }
            else if (UsingEP())
            {
                // A zero period is raised to 1. The later time-out check adds periodEP to
                // connectionTimeout, so the stored value matters there as well.
                if (periodEP == 0)
                    periodEP = 1;
                iSerial.Transaction("umon " + periodEP.ToString(), out reply);
            }
            logStartTime = DateTime.Now;

            // These conditions are checked once per pass. The inner sleep loops check the same
            // flags so that a stop request is noticed within about a second.
            while (iSerial.connected && runLogThread && !reconnect && !rereadParams)
            {
                // collectingDataAck is the inverse of collectingData as the loop last saw it, so
                // it only turns true once a pass has run with collection off.
                if (collectingData)
                {
                    collectingDataAck = false;
                }
                else
                {
                    collectingDataAck = true;
                }
                // Polling branch, used when connected, not offline, collecting, and not in an EP
                // mode.
                if (iSerial.connected && connectionMode != ConnectionModes.Offline && collectingData && !UsingEP())
                {
                    // poll the serial port for any changes
                    bool paramsListChanged = PollSerialParams();

                    // The database is written only when PollSerialParams reports a change.
                    // PowerMeterOnly mode still notifies the handler every cycle so that meter
                    // readings keep flowing.
                    if (paramsListChanged && collectingData)
                        WriteDataToDatabase();

                    if (paramsListChanged || connectionMode == ConnectionModes.PowerMeterOnly)
                    {
                        if (runLogThread && newDataHandler != null && collectingData)
                            newDataHandler(paramsList);
                    }
                    cycleCounter++;
                    // Waits periodNonEP seconds in one-second slices, rechecking the stop flags
                    // each slice. With usePowerMeterPeriod, each second becomes ten 100 ms steps
                    // that each publish meter data. For example, periodNonEP = 3 gives about 30
                    // publishes over 3 seconds.
                    for (int i = 0; i < periodNonEP && runLogThread && !forceReadEprom && !reconnect && !rereadParams; i++)
                    {
                        if (usePowerMeterPeriod)
                        {
                            for (int j = 0; j < 10 && runLogThread && !forceReadEprom && !reconnect && !rereadParams; j++)
                            {
                                PublishPowerMeterData();
                                Thread.Sleep(100);
                            }
                        }
                        else
                        {
                            Thread.Sleep(1000);
                        }
                        // Only in Serial mode with checksums on: a "t" query goes out if nothing
                        // was queried for over 9 seconds, and any bytes already waiting are read
                        // as notifications.
                        if (connectionMode == ConnectionModes.Serial)
                            if (serialPort.UseChecksums != CheckSum.Off)
                            {
                                if ((DateTime.Now - iSerial.lastQuery).TotalSeconds > 9) // check laser status when in Serial mode
                                    iSerial.Transaction("t", out reply);
                                if (serialPort.IsOpen && serialPort.BytesToRead > 0)    // check for asynchronous notification messages (only avaialbe in Serial mode)
                                    serialPort.CheckNotifications();
                            }
                        // logThreadTime is refreshed after every one-second slice, so it shows the
                        // loop is still alive while it waits.
                        logThreadTime = DateTime.Now;
                    }
                }
                else
                {
                    // Push-based branch for XML and EP modes. New data is recognised only when a
                    // port check moves paramsList.timeStamp past the snapshot taken just before
                    // it.
                    if (iSerial.connected && collectingData && (connectionMode == ConnectionModes.XmlEthernet || connectionMode == ConnectionModes.XmlUsb || UsingEP()))
                    {
                        // get new data from the laser EP

                        DateTime old = paramsList.timeStamp;

                        // Exactly one port is checked, chosen by connection mode.
                        if (connectionMode == ConnectionModes.Serial && serialPort.UseChecksums >= CheckSum.CRC16_IBM)
                            serialPort.CheckNotifications();
                        else if (connectionMode == ConnectionModes.EthernetEP || connectionMode == ConnectionModes.UsbEP)
                            ipPort.CheckNotifications();
                        else if (connectionMode == ConnectionModes.VcomEP)
                            vcomPort.CheckNotifications();
                        else if (connectionMode == ConnectionModes.XmlEthernet || connectionMode == ConnectionModes.XmlUsb)
                            xmlPort.CheckForNewData();

                        bool newDataAvailable = (paramsList.timeStamp > old);

                        if (newDataAvailable)
                        {
                            // A moved time stamp is not enough by itself. UpdatePowerMeterValue is
                            // called on every node, because it is the left operand of the &&, and
                            // new data counts only if at least one node returns true and is also
                            // marked valid.
                            newDataAvailable = false;
                            LinkedListNode<LogData> lln = paramsList.First;
                            while (lln != null)
                            {
                                if (UpdatePowerMeterValue(lln) && lln.Value.dataValid)
                                    newDataAvailable = true;
                                lln = lln.Next;
                            }
                            // cycleCounter advances whenever the time stamp moved, even if no node
                            // then qualified as new data.
                            cycleCounter++;
                            if (newDataAvailable && collectingData)
                                WriteDataToDatabase();
                        }
                        if (newDataAvailable)
                        {
                            if (runLogThread && newDataHandler != null)
                                newDataHandler(paramsList);
                        }
                        // With no new data the loop idles: 100 ms plus a power-meter publish when
                        // using the meter period, otherwise 500 ms.
                        if (!newDataAvailable)
                        {
                            if (usePowerMeterPeriod)
                            {
                                PublishPowerMeterData();
                                Thread.Sleep(100);
                            }
                            else
                            {
                                Thread.Sleep(500);
                            }
                        }
                    }
                    else
                    {
                        // poll database for updates from other software

                        if (activeSource != null)
                        {
                            // With no live device to read, the active source sends its next query
                            // and handles finished requests, then the loop waits 500 ms.
                            activeSource.SendNextQuery();
                            activeSource.ProcessCompletedRequests();
                        }
                        Thread.Sleep(500);
                    }
                }

                // if not heard anything for 10 seconds, send an "NNA" command and see if there's an answer
                if (connectionMode != ConnectionModes.Offline && pauseLog == 0)
                {
                    // Watchdog. If nothing was sent and nothing was heard for at least 10 seconds,
                    // "NNA" and a quote-CRLF line are sent as a probe. The elapsed times are
                    // recomputed after sending, so the check below sees the new query time.
                    TimeSpan timeSinceQuery = DateTime.Now - iSerial.lastQuery;
                    TimeSpan timeSinceHeardAnything = DateTime.Now - iSerial.lastReply;
                    if (timeSinceQuery.TotalSeconds >= 10 && timeSinceHeardAnything.TotalSeconds >= 10)
                    {
                        if (iSerial.SendCommand("NNA"))
                            timeSinceHeardAnything = DateTime.Now - iSerial.lastReply;
                        iSerial.SendCommand("\"\r\n");
                        timeSinceQuery = DateTime.Now - iSerial.lastQuery;
                    }
                    // Because && binds tighter than ||, a closed port alone triggers a time-out.
                    // Otherwise a time-out needs a recent query but silence for at least
                    // connectionTimeout + periodEP seconds (for example 5 + 1 = 6 s). Setting
                    // reconnect ends the loop after this pass.
                    if (runLogThread)
                        if (timeSinceQuery.TotalSeconds < 10 && timeSinceHeardAnything.TotalSeconds >= (connectionTimeout+periodEP) || !iSerial.IsOpen)
                        {
                            DebugText(NotificationDetails.Level.Warning, "Connection time out");
                            iSerial.Close();
                            reconnect = true;
                            if (connectionHandler != null)
                                connectionHandler(false, iSerial.PortName, iSerial.BaudRate);
                        }
                }
                // Once usePowerMeter is cleared, an open power meter is closed from within this
                // loop.
                if (powerMeter != null && powerMeter.IsOpen && !usePowerMeter)
                {
                    ClosePowerMeter();
                }
                // The latest-data table is flushed once per pass, whichever branch ran.
                sqlCe.FlushLatestDataTable(false);
            }

            if (connectionHandler != null)
                connectionHandler(false, iSerial.PortName, iSerial.BaudRate);
        }
        
        /// <summary>
        /// Rebuilds paramsList from the params rows for productID, skipping the 'nul' placeholder.
        /// An existing list instance is cleared and reused rather than replaced. Each entry starts
        /// with zero time stamps, dataValid false and log true, so nothing counts as valid until
        /// fresh data arrives.
        /// </summary>
        private void LoadParamsFromDatabase()
        {
            SqlCeCommand comm = new SqlCeCommand();
            comm.CommandText = "SELECT param_id, param, description, interval, param_type, access_level FROM params WHERE product_id=? AND param != 'nul' ORDER BY param";

            comm.Parameters.Clear();
            // The SQL uses a positional '?' marker, so only the order of added parameters matters
            // here, not the name.
            comm.Parameters.Add("@product_id", productID);

            SqlCeResultSet table = sqlCe.ExecuteReader(comm);
            if (paramsList == null)
                paramsList = new NewData();
            else
                paramsList.Clear();
            
            while (table.Read())
            {
                LogData pl = new LogData();
                pl.ParamID = table.GetInt32(0);
                pl.param = table.GetString(1);
                pl.description = table.GetString(2);
                pl.interval = table.GetInt32(3);
                pl.paramType = (SqlCeWrapper.ParamType)table.GetInt32(4);
                pl.timeStamp = new DateTime(0);
                pl.databaseTimeStamp = new DateTime(0);
                pl.dataValid = false;
                pl.log = true;
                pl.accessLevel = (AccessLevel)table.GetInt32(5);
                paramsList.AddLast(pl);
            }
            table.Close();
            table.Dispose();
            comm.Dispose();

            // SyncParamsWithDatabase walks this list in step with the help entries by ordinal
            // comparison of param names, so it depends on the resulting order.
            paramsList.Sort();

            // A reload requested through rereadParams also tells connectionHandler to refresh its
            // display, and the flag is cleared only after the list is rebuilt.
            if (rereadParams)
            {
                if (connectionHandler != null)    // refresh the grid
                    connectionHandler(iSerial.connected, iSerial.PortName, iSerial.BaudRate);
                rereadParams = false;
            }
        }

        /// <summary>
        /// The while is a single pass that break leaves, and it is skipped entirely when
        /// UseHelpQuery is false. Returns true only when help text was obtained and synced.
        /// </summary>
        private bool LoadHelp()
        {
            bool result = false;
            helpText = "";
            while (UseHelpQuery)
            {
                // try and get the help file from the database cache first
                string cacheString = sqlCe.GetHelpCache(systemID);
                
                if (cacheString != null)
                {
                    // The cache key is the text length as eight lowercase hex digits followed by
                    // its CRC8. For example, a 1234-character text starts with "000004d2". The
                    // cache is used only when the device's "helpq?" reply equals this key exactly.
                    CRC8 crc8 = new CRC8();
                    int length = cacheString.Length;
                    string cacheChecksum = length.ToString("x8") + crc8.CalculateChecksum(cacheString);
                    string actualChecksum;
                    if (iSerial.GetParam("helpq?", out actualChecksum))
                    {
                        if (actualChecksum == cacheChecksum)
                            helpText = cacheString;
                    }
                }

                // if not, get it from the laser
                if (helpText == "" && iSerial.GetMutex())
                {
                    int oldMutexTimeout;
                    int oldHeartbeat;
                    // The full help transfer gets a 30 s mutex timeout. In Serial mode it is
                    // scaled by 19200 / baud, multiplying before dividing so integer division
                    // loses less: 9600 baud gives 60 s, 115200 baud gives 5 s.
                    int newMutexTimeout = 30 * 1000;
                    if (connectionMode == ConnectionModes.Serial)
                    {
                        newMutexTimeout *= 19200;
                        newMutexTimeout /= iSerial.BaudRate;
                    }

                    DebugText(NotificationDetails.Level.LowPriority, "Extending timeout to " + (newMutexTimeout / 1000).ToString() + " secs");
                    ExtendMutexTimout(newMutexTimeout,out oldMutexTimeout,out oldHeartbeat);

                    DateTime start = DateTime.Now;
                    // A reply that starts with ERR (any case) is discarded. Only an accepted reply
                    // is written to the cache.
                    if (iSerial.GetParam("helpq", out helpText) && !helpText.ToUpper().StartsWith("ERR"))
                    {
                        TimeSpan dur = DateTime.Now - start;
                        DebugText(NotificationDetails.Level.LowPriority, "Query help took " + dur.TotalSeconds.ToString("0.0") + " secs");
                        sqlCe.SetHelpCache(systemID, helpText);
                    }
                    else
                    {
                        helpText = "";
                    }

                    // The old timeout and heartbeat are restored before the mutex is released, on
                    // both success and failure.
                    RestoreMutexTimeout(oldMutexTimeout, oldHeartbeat);
                    iSerial.ReleaseMutex();
                }
                if (helpText != "")
                {
                    List<LogData> help = ParseHelpList(helpText);
                    SyncParamsWithDatabase(help);
                    result = true;

                    int id;
                    // After a successful sync, the product ID read back from the device is sent in
                    // an "NNS" command.
                    if (iSerial.GetParam("VER_PRODUCT_ID", out id))
                    {
                        iSerial.SendCommand("NNS" + id.ToString());
                    }
                }
            
                break;
            }

            return result;
        }

        /// <summary>
        /// Keeps only lines that start with one of two prefixes, and reads each as a name, an
        /// access-level token, a type token and a free-text description. Names in the fixed
        /// exclusion list below are dropped.
        /// </summary>
        internal List<LogData> ParseHelpList(string items)
        {
            List<LogData> helpParams = new List<LogData>();
            StringReader sr = new StringReader(items);

            string line;

            // read through all the lines in the stream                
            line = sr.ReadLine();
            while (line != null)
            {
                if (line.StartsWith(StringLookup.dgf(115647)) || line.StartsWith(StringLookup.dgf(115641)))
                {
                    LogData nl = new LogData();
                    // The name runs from the second character up to the first space after it. A
                    // '?' just before that space is left out of the name.
                    int index = line.IndexOf(' ', 1);
                    if (line[index - 1] == '?')
                        index--;
                    if (index > 0)
                        nl.param = line.Substring(1, index - 1);

                    int start = index;
                    // Skips spaces and '?' characters to reach the access-level token. A token
                    // that matches none of the known values gives AccessLevel.Unkown.
                    for (; start < line.Length && (line[start] == ' ' || line[start] == '?'); start++) ;
                    index = line.IndexOf(' ', start);
                    // If no space follows the token, the access level stays at its default and the
                    // steps below start from -1.
                    if (index > 0)
                    {
                        string accessLevel = line.Substring(start, index - start);
                        if (accessLevel == StringLookup.dgf(115643))
                            nl.accessLevel = AccessLevel.ReadOnly;
                        else if (accessLevel == StringLookup.dgf(115596))
                            nl.accessLevel = AccessLevel.Customer;
                        else if (accessLevel == StringLookup.dgf(115593))
                            nl.accessLevel = AccessLevel.CustomerService;
                        else if (accessLevel == StringLookup.dgf(115602))
                            nl.accessLevel = AccessLevel.Undocumented;
                        else if (accessLevel == StringLookup.dgf(115608))
                            nl.accessLevel = AccessLevel.Service;
                        else if (accessLevel == StringLookup.dgf(115685))
                            nl.accessLevel = AccessLevel.Debug;
                        else
                            nl.accessLevel = AccessLevel.Unkown;
                    }

                    start = index;
                    for (; start < line.Length && line[start] == ' '; start++) ;
                    index = line.IndexOf(' ', start);
                    if (index > 0)
                    {
                        string type = line.Substring(start, index - start);
                        // "flag" and "enum" both map to a 64-bit integer. An unrecognised type
                        // leaves dataType at its default.
                        switch (type)
                        {
                            case "str":
                                nl.dataType = LogData.DataType.TypeString;
                                break;
                            case "int":
                                nl.dataType = LogData.DataType.TypeInt32;
                                break;
                            case "flag":
                            case "enum":
                                nl.dataType = LogData.DataType.TypeInt64;
                                break;
                            case "flt":
                                nl.dataType = LogData.DataType.TypeFloat;
                                break;
                            default:
                                break;
                        }
                    }

                    // The description is everything after the type token and its trailing spaces,
                    // or empty when no further space was found.
                    if (index != -1)
                    {
                        for (; index < line.Length && line[index] == ' '; index++) ;
                        nl.description = line.Substring(index);
                    }
                    else
                    {
                        nl.description = "";
                    }

                    if (nl.param != StringLookup.dgf(115705) && nl.param != StringLookup.dgf(115653) && nl.param != StringLookup.dgf(115649)
                        && nl.param != StringLookup.dgf(115662) && nl.param != StringLookup.dgf(115668) && nl.param != StringLookup.dgf(115666)
                        && nl.param != StringLookup.dgf(115672) && nl.param != StringLookup.dgf(115493) && nl.param != StringLookup.dgf(115488)
                        && nl.param != StringLookup.dgf(115501) && nl.param != StringLookup.dgf(115511) && nl.param != StringLookup.dgf(115507)
                        && nl.param != StringLookup.dgf(115515) && nl.param != StringLookup.dgf(115456) && nl.param != StringLookup.dgf(115466)
                        && nl.param != StringLookup.dgf(115475) && nl.param != StringLookup.dgf(115483) && nl.param != StringLookup.dgf(115559)
                        && nl.param != StringLookup.dgf(115554) && nl.param != StringLookup.dgf(115565) && nl.param != StringLookup.dgf(115572)
                        && nl.param != StringLookup.dgf(115580) && nl.param != StringLookup.dgf(115579) && nl.param != StringLookup.dgf(115523)
                        && nl.param != StringLookup.dgf(115530))
                        helpParams.Add(nl);
                }
                line = sr.ReadLine();
            }

            return helpParams;
        }

        /// <summary>
        /// Sends "helpq &lt;command&gt;", splits the reply on CR, and uses the first line that
        /// starts with " command ". Tokens 3 and 4 are min and max, parsed with the invariant
        /// culture, and tokens from 5 on are joined with single spaces as the description.
        /// </summary>
        public bool GetHelp(string command, out float min, out float max, out string description)
        {
            bool result = false;
            description = "";
            // min and max stay NaN only if no usable line is found. A failed TryParse writes 0
            // into its argument, and if min fails, max is never parsed and stays NaN.
            min=float.NaN;
            max=float.NaN;
            while (true)
            {
                // query the help
                string reply;
                if (iSerial.GetParam("helpq " + command, out reply))
                {
                    string[] lines = reply.Split(new string[] { "\r" }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < lines.Length; i++)
                    {
                        string line = lines[i];
                        if (line.StartsWith(" " + command + " "))
                        {
                            string[] items = line.Split(new char[] { ' ' },StringSplitOptions.RemoveEmptyEntries);
                            // A matching line with fewer than six tokens ends the search with
                            // nothing filled in.
                            if (items.Length < 6)
                                break;
                            if (float.TryParse(items[3], NumberStyles.Float, CultureInfo.InvariantCulture, out min)
                                && float.TryParse(items[4], NumberStyles.Float, CultureInfo.InvariantCulture, out max))
                                result = true;
                            // The description is filled even when min or max fails to parse,
                            // although the result is then false.
                            for (int j = 5; j < items.Length; j++)
                            {
                                if (description.Length != 0)
                                    description += " ";
                                description += items[j];
                            }
                            break;
                        }
                    }
                }
                break;
            }
            return result;
        }

        /// <summary>
        /// Sends "helpq=&lt;command&gt;", splits the reply on the BEL character, and takes the
        /// first line that starts with "command=". Tokens from index 3 on are joined with "=". For
        /// example, tokens [a, b, c, d, e] give "d=e". Returns true whenever the line has at least
        /// four tokens.
        /// </summary>
        public bool GetHelp(string command, out string description)
        {
            bool result = false;
            description = "";
            while (true)
            {
                // query the help
                string reply;
                if (iSerial.GetParam("helpq=" + command, out reply))
                {
                    string[] lines = reply.Split(new string[] { "\a" }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < lines.Length; i++)
                    {
                        string line = lines[i];
                        if (line.StartsWith(command + "="))
                        {
                            string[] items = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            if (items.Length < 4)
                                break;
                            int j = 3;
                            for (; j < items.Length; j++)
                            {
                                if (description.Length != 0)
                                    description += "=";
                                description += items[j];
                            }
                            result = true;
                            break;
                        }
                    }
                }
                break;
            }
            return result;
        }

        /// <summary>
        /// Merge-walks paramsList against the help entries by ordinal name order. List entries that
        /// sort before the current help entry are dropped from the in-memory list, except the eight
        /// names forced in below. Help entries that are missing, or whose description or access
        /// level differ, are saved with interval 1.
        /// </summary>
        private void SyncParamsWithDatabase(List<LogData> help)
        {
            // this manages the cached help info in the database
            bool databaseChanged = false;
            LinkedListNode<LogData> node = null;
            if (paramsList != null)
                node = paramsList.First;
            foreach (LogData hp in help)
            {
                // Only the in-memory node is removed here. The database row is not touched.
                while (node != null && string.CompareOrdinal(node.Value.param, hp.param) < 0)
                {
                    if(node.Value.param != "HVA" && node.Value.param != "HVV" && node.Value.param != "HVH"
                        && node.Value.param != "HVI" && node.Value.param != "HVC" && node.Value.param != "HVF"
                        && node.Value.param != "NIF" && node.Value.param != "NIW")
                    {
                        LinkedListNode<LogData> old = node;
                        node = node.Next;
                        paramsList.Remove(old);
                    }
                    else
                    {
                        node = node.Next;
                    }
                }
                if (node == null || node.Value.param != hp.param || node.Value.description != hp.description || node.Value.accessLevel != hp.accessLevel)
                    databaseChanged |= sqlCe.SaveParamWithAccess(productID, hp.param, hp.description, 1, true, hp.accessLevel);
                // On a name match the parsed data type is copied onto the list entry, and the walk
                // moves past it.
                if (node != null)
                    if (hp.param == node.Value.param)
                    {
                        node.Value.dataType = hp.dataType;
                        node = node.Next;
                    }
                // A help listing that contains HVA sets needsDataRewrite and reprocesses the
                // stored HVT data.
                if (hp.param == "HVA")
                {
                    needsDataRewrite = true;
                    RewriteStoredData();
                }
            }

            // force parameters that don't get reported via help to be included in the logger
            databaseChanged |= sqlCe.SaveParamWithAccess(productID, "HVA", "HV voltage actual", 2, true, AccessLevel.Customer);
            databaseChanged |= sqlCe.SaveParamWithAccess(productID, "HVV", "HV voltage set point", 2, true, AccessLevel.Customer);
            databaseChanged |= sqlCe.SaveParamWithAccess(productID, "HVH", "HV voltage user alarm high limit", 2, true, AccessLevel.Customer);
            databaseChanged |= sqlCe.SaveParamWithAccess(productID, "HVI", "HV lower voltage intlk set poitn", 2, true, AccessLevel.Customer);
            databaseChanged |= sqlCe.SaveParamWithAccess(productID, "HVC", "HV high voltage intlk set point", 2, true, AccessLevel.Customer);
            databaseChanged |= sqlCe.SaveParamWithAccess(productID, "HVF", "HV minimum low voltage", 2, true, AccessLevel.Customer);
            databaseChanged |= sqlCe.SaveParamWithAccess(productID, "NIW", "Internal temperature high user alarm limit", 100, true, AccessLevel.Customer);
            databaseChanged |= sqlCe.SaveParamWithAccess(productID, "NIF", "Internal temperature low user alarm limit", 1, true, AccessLevel.Customer);

            // Any save that reports a change reloads the list and syncs again. The recursion stops
            // only on a pass in which every SaveParamWithAccess call returns false.
            if (databaseChanged)
            {
                LoadParamsFromDatabase();
                SyncParamsWithDatabase(help);
            }
        }

        private void RewriteStoredData()
        {
            // GetParamID returns -1 when the product has no HVT parameter.
            int HVT_id = sqlCe.GetParamID(productID, "HVT");
            if (HVT_id == -1)
            {
                // no HVT, so no point processing the cache
                return;
            }

            // iterate through the cached time stamps
            SqlCeResultSet rs = sqlCe.ReadData(systemID, HVT_id, "", null);
            if (rs == null)
                return;
            while (rs.Read())
            {
                DateTime time = rs.GetDateTime(0);
                if (!rs.IsDBNull(1))
                {
                    float HVTdata = rs.GetFloat(1);
                    sqlCe.WriteData(systemID, HVT_id, time, HVTdata);
                }
                sqlCe.DeleteData(systemID, HVT_id, time);
            }
            rs.Close();
            rs.Dispose();
        }

        /// <summary>
        /// Only in EP modes. The VER_UNIX_TIME reply is parsed as a whole count of seconds and
        /// multiplied by TimeSpan.TicksPerSecond to build a UTC DateTime. timeOffset stores local
        /// UTC minus that value. On failure, or outside EP modes, the result is false and laserTime
        /// is the current UTC time.
        /// </summary>
        public bool GetLaserTime(out DateTime laserTime)
        {
            bool result = false;
            laserTime = DateTime.UtcNow;
            while (UsingEP())
            {
                string reply;
                if (!iSerial.GetParam("VER_UNIX_TIME", out reply))
                    break;
                long tickTime;
                if (!long.TryParse(reply, out tickTime))
                    break;
                laserTime = new DateTime(tickTime * TimeSpan.TicksPerSecond, DateTimeKind.Utc);
                timeOffset = DateTime.UtcNow - laserTime;
                result = true;
                break;
            }
            return result;
        }

        /// <summary>
        /// Repeats a "liv 0" query under the mutex until the device gives a usable answer or the
        /// port closes, the thread stops or a reconnect is requested. A non-error reply selects
        /// CRC16_IBM. An error reply falls back to a second query, which counts as supported but
        /// leaves checksums off.
        /// </summary>
        private bool DetectChecksumSupport()
        {
            string reply = "";
            bool supported = false;
            CheckSum mode = CheckSum.Off;
            DateTime laserTime = DateTime.UtcNow;
            do
            {
                // The laser time is refreshed on every attempt, and the value from the last
                // attempt stamps the notification below. Outside EP modes it is simply the current
                // UTC time.
                GetLaserTime(out laserTime);
                if (iSerial.GetMutex())
                {
                    int oldMutexTimeout;
                    int oldHeartbeat;
                    // A 10 s timeout, scaled for Serial by 19200 / baud in the same way as the
                    // help query: 9600 baud gives 20 s.
                    int newMutexTimeout = 10 * 1000;
                    if (connectionMode == ConnectionModes.Serial)
                    {
                        newMutexTimeout *= 19200;
                        newMutexTimeout /= iSerial.BaudRate;
                    }

                    DebugText(NotificationDetails.Level.LowPriority, "Extending timeout to " + (newMutexTimeout / 1000).ToString() + " secs");
                    ExtendMutexTimout(newMutexTimeout,out oldMutexTimeout,out oldHeartbeat);

                    DateTime start = DateTime.Now;

                    if (iSerial.GetParam("liv 0", out reply))
                    {
                        TimeSpan dur = DateTime.Now - start;
                        DebugText(NotificationDetails.Level.LowPriority, "Query LIV took " + dur.TotalSeconds.ToString("0.0") + " secs");

                        if (!reply.ToLower().StartsWith("err"))
                        {
                            mode = CheckSum.CRC16_IBM;
                            supported = true;
                        }
                        else if (iSerial.GetParam(StringLookup.dgf(118030), out reply) && !reply.ToLower().StartsWith(StringLookup.dgf(118033)))
                        {
                            supported = true;
                        }
                    }
                    else
                    {
                        // A failed query waits 500 ms before the next attempt.
                        Thread.Sleep(500);
                    }

                    RestoreMutexTimeout(oldMutexTimeout, oldHeartbeat);
                    iSerial.ReleaseMutex();
                }
            } while (serialPort.IsOpen && runLogThread && !reconnect && !supported);

            if (!supported)
                return supported;

            // The successful reply is fed through ProcessNotification as an 'A' notification,
            // carrying the laser time and the chosen checksum mode.
            NotificationDetails nd = new NotificationDetails('A', reply, CheckSum.Off);
            nd.sent = laserTime;
            nd.checkSum = mode;
            ProcessNotification(nd);

            // With CRC16_IBM or higher, all three ports advance their expected new-data sequence
            // numbers by one together.
            if (mode >= CheckSum.CRC16_IBM)
            {
                ipPort.expectedNewDataSequence++;
                serialPort.expectedNewDataSequence++;
                vcomPort.expectedNewDataSequence++;
            }
            return supported;
        }
    }

}
