/*
 * Manages the data logger's link to a laser. Mode setters such as GoOnline, GoOffline and
 * ConnectToSimulator set CurrentConnectionMode and raise the reconnect flag, and LogThreadBody
 * acts on both to connect, tear down or run the logging loop. SetParam and Transaction send
 * commands through iSerial and copy what was written or read into the cached LogData nodes in
 * paramsList, then notify newDataHandler. MonitorSerialLink pings an idle link under the iSerial
 * mutex. ExtendMutexTimout and RestoreMutexTimeout are meant to be called as a pair around long
 * operations.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CommsLibrary;
using DraveLia;

namespace BaseGui
{
    public partial class DataLogger
    {
        /// <summary>
        /// Keeps creating a DataSyncManager until activeSource is non-null, but only while in
        /// ConnectedCOM mode with the intranet reachable; in practice the first construction ends
        /// the loop.
        /// </summary>
        internal void StartIntranetMonitor()
        {
            while (connectionMode == ConnectionModes.ConnectedCOM && activeSource == null)
            {
                if (!connectedToIntranet) break;
                activeSource = new DataSyncManager(this);
            }
        }

        public bool ReadLaserAccess(out AccessLevel laserAccessLevel)
        {
            string accessString;
            // Only a reply containing "ACCESS" (any case) goes to ParseAccessLevel; any other
            // reply (a laser without ACSTR) falls back to the older HP-AF and SS-LOCK flags.
            if (iSerial.GetParam("ACSTR?", out accessString) && accessString.ToUpper().Contains("ACCESS"))
            {
                laserAccessLevel = ParseAccessLevel(accessString);
                return true;
            }
            // Reached only when ACSTR fails or lacks "ACCESS". HP-AF is tried before SS-LOCK, and
            // for both flags 1 maps to Service and any other value to Customer.
            int accessFlag;
            if (iSerial.GetParam("HP-AF?", out accessFlag))
            {
                if (accessFlag == 1) laserAccessLevel = AccessLevel.Service;
                else laserAccessLevel = AccessLevel.Customer;
                return true;
            }
            int ppro;
            if (iSerial.GetParam("SS-LOCK?", out ppro))
            {
                if (ppro == 1) laserAccessLevel = AccessLevel.Service;
                else laserAccessLevel = AccessLevel.Customer;
                return true;
            }
            // No query answered, so the level is unknown and false tells the caller nothing was
            // read.
            laserAccessLevel = AccessLevel.Unkown;
            return false;
        }

        /// <summary>
        /// Matching is exact and case-sensitive, unlike the case-insensitive check in
        /// ReadLaserAccess. A reply that passes that check but differs here in case or wording
        /// yields Unkown, while ReadLaserAccess still returns true.
        /// </summary>
        private AccessLevel ParseAccessLevel(string meat)
        {
            AccessLevel result = AccessLevel.Unkown;
            switch (meat)
            {
                case "Access Read Only Accepted":
                    result = AccessLevel.ReadOnly;
                    break;
                case "Access Customer Accepted":
                    result = AccessLevel.Customer;
                    break;
                case "Access Customer w Custom Cal Accepted":
                    result = AccessLevel.CustomerService;
                    break;
                case "Access Service Accepted":
                    result = AccessLevel.Service;
                    break;
                case "Access Production Accepted":
                    result = AccessLevel.Production;
                    break;
                case "Access Production Super Accepted":
                    result = AccessLevel.ProductionSuper;
                    break;
                case "Access Debug Accepted":
                    result = AccessLevel.Debug;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Looks up the stored system by ID; ProductID selects the offline product and
        /// ParamsFileName becomes OfflineName.
        /// </summary>
        public void GoOffline(int offlineSystemID)
        {
            OfflineSystemId = offlineSystemID;
            SqlCeCommand scc = new SqlCeCommand("Select ProductID, ParamsFileName from SystemsTable where ID = @ID");
            scc.Parameters.Clear();
            scc.Parameters.Add("@ID", offlineSystemID);
            SqlCeResultSet sqlResult = sqlCe.ExecuteReader(scc);
            // Only a found row switches to Offline mode; serial connection attempts stop so the
            // log thread works from stored data.
            if (sqlResult.Read())
            {
                OfflineProductId = (SqlCeWrapper.Products)sqlResult.GetInt32(0);
                OfflineName = sqlResult.GetString(1);
                CurrentConnectionMode = ConnectionModes.Offline;
                reconnect = true;
                serialPort.attemptConnection = false;
                if (simulator != null)
                    simulator.Hide();
            }
            else
            {
                // An unknown ID resets all three offline fields to their empty markers and leaves
                // the connection mode untouched.
                OfflineSystemId = -1;
                OfflineProductId = SqlCeWrapper.Products.Null;
                OfflineName = "";
            }
            // The reader and command are released on both paths.
            sqlResult.Close();
            sqlResult.Dispose();
            scc.Dispose();
        }

        /// <summary>
        /// Only the requested mode changes here; LogThreadBody sees it on its next pass, closes the
        /// port, clears paramsList and reports the disconnection.
        /// </summary>
        public void Disconnect()
        {
            CurrentConnectionMode = ConnectionModes.Disconnected;
            // LogThreadBody enters its logging loop only while reconnect is false, so setting it
            // holds off logging for the new mode.
            reconnect = true;
            if (simulator != null)
                simulator.Hide();
        }

        /// <summary>
        /// Unlike the other mode setters, this leaves serialPort.attemptConnection unchanged, so
        /// COM port searching can run.
        /// </summary>
        public void GoOnline()
        {
            CurrentConnectionMode = ConnectionModes.SearchingCOM;
            reconnect = true;
            if (simulator != null)
                simulator.Hide();
        }

        public void GoOnXmlEthernet()
        {
            CurrentConnectionMode = ConnectionModes.EthernetLogger;
            reconnect = true;
            serialPort.attemptConnection = false;
            if (simulator != null)
                simulator.Hide();
        }

        /// <summary>
        /// The USB variants first point xmlPort at the RNDIS address, while the Ethernet variants
        /// keep whatever address is already set.
        /// </summary>
        public void GoOnXmlUsb()
        {
            xmlPort.IPAddress = SolrovioUsb.DataLoggerRNDIS;
            CurrentConnectionMode = ConnectionModes.UsbLogger;
            reconnect = true;
            serialPort.attemptConnection = false;
            if (simulator != null)
                simulator.Hide();
        }

        public void GoOnEthernetEP()
        {
            CurrentConnectionMode = ConnectionModes.EthernetEP;
            reconnect = true;
            serialPort.attemptConnection = false;
            if (simulator != null)
                simulator.Hide();
        }

        public void GoOnUsbEP()
        {
            xmlPort.IPAddress = SolrovioUsb.DataLoggerRNDIS;
            CurrentConnectionMode = ConnectionModes.UsbEP;
            reconnect = true;
            serialPort.attemptConnection = false;
            if (simulator != null)
                simulator.Hide();
        }

        public void GoOnVcomEP()
        {
            CurrentConnectionMode = ConnectionModes.VcomEP;
            reconnect = true;
            serialPort.attemptConnection = false;
            if (simulator != null)
                simulator.Hide();
        }

        /// <summary>
        /// If the intranet check fails, it falls back to a normal COM search instead of simulator
        /// mode.
        /// </summary>
        public void ConnectToSimulator()
        {
            if (!CheckSolrovioIntranet())
            {
                GoOnline();
                return;
            }
            CurrentConnectionMode = ConnectionModes.SimulatorOnly;
            reconnect = true;
            serialPort.attemptConnection = false;
            ShowSimulator(true);
        }

        /// <summary>
        /// A disposed simulator form cannot be shown again, so it is stopped and replaced.
        /// </summary>
        private void ShowSimulator(bool show)
        {
            if (simulator == null)
            {
                simulator = new AviaSimulator();
            }
            else if (simulator.IsDisposed)
            {
                simulator.Stop();
                simulator = new AviaSimulator();
            }
            // Visibility changes only from the thread that owns the form and only when the form is
            // not already visible in the normal window state. The command below is sent in every
            // case.
            if (!(simulator.Visible && simulator.WindowState == FormWindowState.Normal) && !simulator.InvokeRequired)
            {
                if (show)
                {
                    simulator.Show();
                }
                else
                {
                    simulator.Hide();
                }
            }

            simulator.SendCommand("NoSimulation");
        }

        /// <summary>
        /// Uses the same simulator object as ConnectToSimulator, but hides its form.
        /// </summary>
        public void ConnectToPowerMeterOnly()
        {
            CurrentConnectionMode = ConnectionModes.PowerMeterOnly;
            reconnect = true;
            serialPort.attemptConnection = false;
            ShowSimulator(false);
        }

        /// <summary>
        /// Every SetParam overload ends in the five-argument float version. The query string
        /// defaults to the command string and decimals are cast to float. The format defaults to
        /// "f" for decimals, "d" for ints and bools, and null for plain floats.
        /// </summary>
        public bool SetParam(string commandString, int value)
        {
            string reply;
            return SetParam(commandString, value, out reply);
        }

        public bool SetParam(string commandString, decimal value)
        {
            string reply;
            return SetParam(commandString, value, out reply);
        }

        public bool SetParam(string commandString, string queryString, decimal value)
        {
            string reply;
            return SetParam(commandString, queryString, value, out reply);
        }

        public bool SetParam(string commandString, string queryString, decimal value, out string reply)
        {
            return SetParam(commandString, queryString, (float)value, "f", out reply);
        }

        public bool SetParam(string commandString, string queryString, decimal value, string format)
        {
            string reply;
            return SetParam(commandString, queryString, value, format, out reply);
        }

        public bool SetParam(string commandString, string queryString, decimal value, string format, out string reply)
        {
            return SetParam(commandString, queryString, (float)value, format, out reply);
        }

        public bool SetParam(string commandString, decimal value, string format)
        {
            string reply;
            return SetParam(commandString, value, format, out reply);
        }

        public bool SetParam(string commandString, decimal value, string format, out string reply)
        {
            return SetParam(commandString, commandString, (float)value, format, out reply);
        }

        public bool SetParam(string commandString, decimal value, out string reply)
        {
            return SetParam(commandString, commandString, (float)value, "f", out reply);
        }

        public bool SetParam(string commandString, int value, out string reply)
        {
            return SetParam(commandString, commandString, (float)value, "d", out reply);
        }

        public bool SetParam(string commandString, bool value)
        {
            string reply;
            return SetParam(commandString, value, out reply);
        }

        /// <summary>
        /// A bool is sent as 1 or 0 with format "d"; for example SetParam("DCPWR", true) becomes
        /// SetParam("DCPWR", "DCPWR", 1.0f, "d", out reply).
        /// </summary>
        public bool SetParam(string commandString, bool value, out string reply)
        {
            return SetParam(commandString, commandString, value ? 1.0f : 0.0f, "d", out reply);
        }

        public bool SetParam(string commandString, float value)
        {
            string reply;
            return SetParam(commandString, value, out reply);
        }

        public bool SetParam(string commandString, float value, out string reply)
        {
            return SetParam(commandString, commandString, value, null, out reply);
        }

        public bool SetParam(string commandString, float value, string format)
        {
            string reply;
            return SetParam(commandString, value, format, out reply);
        }

        public bool SetParam(string commandString, float value, string format, out string reply)
        {
            return SetParam(commandString, commandString, value, format, out reply);
        }

        public bool SetParam(string commandString, string queryString, float value, string format)
        {
            string reply;
            return SetParam(commandString, queryString, value, format, out reply);
        }

        /// <summary>
        /// Cached values are keyed by upper-case name, so the query string is upper-cased before
        /// the lookup.
        /// </summary>
        public bool SetParam(string commandString, string queryString, float value, string format, out string reply)
        {
            queryString = queryString.ToUpper();
            // Without a parameter list nothing is sent and the call fails with reply "No param
            // list".
            if (paramsList != null)
            {
                LogData searchFor = GetLatestData(queryString);
                // The cache is updated and listeners are notified only when the parameter is known
                // and the new value differs. Otherwise the command goes straight to iSerial with
                // no cache change.
                if (searchFor != null && searchFor.data != value)
                {
                    if (iSerial.SetParam(commandString, value, format, out reply))
                    {
                        // For a HyperNX, a DCPWR write does not update the cached value; listeners
                        // are still notified with the existing entry. The comparison uses the
                        // command string as passed, not upper-cased.
                        if (productID != SqlCeWrapper.Products.HyperNX || commandString != "DCPWR")
                        {
                            searchFor.data = value;
                            // Cache timestamps are UTC shifted by timeOffset, matching the ones
                            // set in Transaction.
                            searchFor.timeStamp = DateTime.UtcNow - timeOffset;
                            searchFor.dataValid = true;
                        }
                        if (newDataHandler != null)
                        {
                            NewData nData = new NewData();
                            LogData thisData = new LogData();
                            nData.type = NewData.Type.NewDataOneParam;
                            nData.param = searchFor.param;
                            // The event carries the cached node itself, not a copy, and the list
                            // is cleared once the handler returns.
                            thisData = searchFor;
                            nData.AddLast(thisData);
                            nData.timeStamp = thisData.timeStamp;
                            newDataHandler(nData);
                            nData.Clear();
                        }

                        return true;
                    }
                    DebugText(NotificationDetails.Level.Error, "Job's Comforter: SetParam() " + commandString);
                    return false;
                }
                return iSerial.SetParam(commandString, value, format, out reply);
            }
            reply = "No param list";
            return false;
        }

        public bool Transaction(string command, out string reply)
        {
            return Transaction(command, null, out reply);
        }

        /// <summary>
        /// Mirrors a raw command into the cache. A set such as "DCPWR=1.5" with an empty reply
        /// caches "1.5" under DCPWR. A query such as "?FPSP" with a non-empty reply caches that
        /// reply under FPSP. The cache is touched based only on the command form and reply, not on
        /// result.
        /// </summary>
        public bool Transaction(string command, Stream stream, out string reply)
        {
            bool result = iSerial.Transaction(command, stream, out reply);
            string param = null;
            string txt = null;
            // IndexOf greater than zero excludes a command that begins with '='. Only the text
            // between the first and second '=' is kept as the value.
            if (command.IndexOf('=') > 0 && reply == "")
            {
                string[] s2 = command.Split('=');
                param = s2[0].ToUpper();
                if (s2.GetUpperBound(0) > 0)
                    txt = s2[1];
            }
            else if (command.StartsWith("?") && reply != "")
            {
                param = command.Substring(1).ToUpper();
                txt = reply;
            }
            // Commands of any other form, or names with no cached entry, leave the cache alone.
            if (txt != null)
            {
                LogData thisData = GetLatestData(param);
                if (thisData != null)
                {
                    thisData.text = txt;
                    thisData.timeStamp = DateTime.UtcNow - timeOffset;
                    float val;
                    // The raw text is always stored. A non-numeric reply marks the value invalid
                    // but still updates the timestamp and notifies listeners.
                    if (MyFloat.TryParse(txt, out val))
                    {
                        thisData.data = val;
                        thisData.dataValid = true;
                    }
                    else
                        thisData.dataValid = false;
                    if (newDataHandler != null)
                    {
                        NewData nData = new NewData();
                        LogData thisData2 = new LogData();
                        nData.type = NewData.Type.NewDataOneParam;
                        nData.param = thisData.param;
                        thisData2 = thisData;
                        nData.AddLast(thisData2);
                        nData.timeStamp = thisData2.timeStamp;
                        newDataHandler(nData);
                        nData.Clear();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Linear search with exact, case-sensitive matching; returns the first match, or null when
        /// the list is missing or holds no such name.
        /// </summary>
        public LogData GetLatestData(string param)
        {
            LinkedListNode<LogData> lln = paramsList != null ? paramsList.First : null;
            while (lln != null)
            {
                if (lln.Value.param == param) return lln.Value;
                lln = lln.Next;
            }
            return null;
        }

        /// <summary>
        /// Runs once a second while the log thread is enabled. It pings only when no query has gone
        /// out for over two seconds, and skips the search phase unless checksums are in use.
        /// </summary>
        private void MonitorSerialLink()
        {
            while (runLogThread)
            {
                if (iSerial.connected)
                {
                    if (connectionMode != ConnectionModes.SearchingCOM || serialPort.UseChecksums != CheckSum.None)
                    {
                        TimeSpan lastQueryTime = DateTime.Now - iSerial.lastQuery;
                        if (lastQueryTime.TotalSeconds > 2)
                        {
                            string reply;
                            // The ping must hold the mutex so it cannot interleave with another
                            // transaction. The connection is re-checked after the claim because it
                            // may have closed while waiting.
                            if (iSerial.GetMutex())
                            {
                                if (iSerial.connected)
                                {
                                    // A ping result is only logged here; a failed ping does not
                                    // set reconnect.
                                    if (iSerial.Transaction("?FPSP", out reply))
                                    {
                                        DebugText(NotificationDetails.Level.All, "CheckIsAlive(): Serial not responding. Pinged Laser with ?FPSP to test. PASS");
                                    }
                                    else
                                    {
                                        DebugText(NotificationDetails.Level.All, "***CheckIsAlive(): Serial not responding. Pinged Laser with ?FPSP checksum TEST FAIL OR TIMEOUT. RECONNECTING ***");
                                    }

                                }
                                else
                                {
                                    DebugText(NotificationDetails.Level.All, "***CheckIsAlive(): Serial not responding. Serial port is closed ***");
                                }
                                iSerial.ReleaseMutex();
                            }
                            else
                            {
                                // Failing to claim the mutex is the only case here that requests a
                                // reconnect.
                                DebugText(NotificationDetails.Level.All, "CheckIsAlive(): Mutex MONSTER NOT CLAIMED ***");
                                reconnect = true;
                            }
                        }
                    }
                }
                Thread.Sleep(1000);
            }
        }

        public void ExtendMutexTimout(int newMutexTimeout, out int oldMutexTimeout, out int oldHeartbeat)
        {
            // -1 in both outputs means the mutex was not claimed and nothing changed; callers pass
            // these to RestoreMutexTimeout, which then leaves the timeout and heartbeat alone.
            oldMutexTimeout = -1;
            oldHeartbeat = -1;
            // Nothing changes unless the mutex is claimed. If the new timeout is not larger, only
            // oldMutexTimeout is filled and oldHeartbeat stays -1.
            bool claimWorked = iSerial.GetMutex();
            if (!claimWorked) return;
            oldMutexTimeout = iSerial.MutexTimeout;
            if (newMutexTimeout > oldMutexTimeout)
            {
                DebugText(NotificationDetails.Level.Maximum, "ExtendMutexTimout() changing MutexTimeout "+oldMutexTimeout+" -> "+newMutexTimeout);
                iSerial.MutexTimeout = newMutexTimeout;
                int newHeartbeat;
                if (iSerial.GetParam("DC-HP", out oldHeartbeat))
                {
                    // The heartbeat is twice the timeout, in seconds, capped at 300. For example,
                    // 90000 ms gives 180 and 200000 ms gives 400, capped to 300.
                    newHeartbeat = newMutexTimeout * 2 / 1000;
                    if (newHeartbeat > 5 * 60)
                        newHeartbeat = 5 * 60;
                    // A zero heartbeat is left as is, and an existing heartbeat is only raised,
                    // never lowered.
                    if (oldHeartbeat != 0 && oldHeartbeat < newHeartbeat)
                    {
                        DebugText(NotificationDetails.Level.Maximum, "ExtendMutexTimout() changing Heartbeat " + oldHeartbeat+" -> "+newHeartbeat);
                        iSerial.SendCommand("DC-HP="+newHeartbeat);
                    }
                }
            }
            iSerial.ReleaseMutex();
        }

        public void RestoreMutexTimeout(int oldMutexTimeout, int oldHeartbeat)
        {
            // -1 means ExtendMutexTimout changed nothing, so there is nothing to restore.
            if (oldMutexTimeout == -1) return;
            bool claimWorked = iSerial.GetMutex();
            if (!claimWorked) return;
            // Restore MutexTimeout and Heartbeat
            if ((iSerial.MutexTimeout > oldMutexTimeout))
            {
                DebugText(NotificationDetails.Level.Maximum, "WaitMutexTimout() waiting "+iSerial.MutexTimeout+" -> "+oldMutexTimeout);
                iSerial.MutexTimeout = oldMutexTimeout;
                int newHeartbeat;
                if (iSerial.GetParam("DC-HP", out newHeartbeat))
                {
                    // The heartbeat is only lowered back; a 0 old value would be sent as is, so
                    // callers should pass what ExtendMutexTimout returned.
                    if (oldHeartbeat < newHeartbeat)
                    {
                        DebugText(NotificationDetails.Level.Maximum, "WaitMutexTimout() restoring Heartbeat " + newHeartbeat + " -> " + oldHeartbeat);
                        iSerial.SendCommand("DC-HP=" + oldHeartbeat);
                    }
                }
            }
            iSerial.ReleaseMutex();
        }

        /// <summary>
        /// Body of the logging thread. Each pass either runs a connection cycle, tears down a stale
        /// connection, or idles, and then runs the logging loop once connected.
        /// </summary>
        private void LogThreadBody()
        {
            logThreadRunning = true;
            DebugText(NotificationDetails.Level.All, "Job's Comforter: InitializeLaser()");
            // When a purge is needed, the thread waits 30 seconds before its first connection
            // attempt.
            if (CheckPurgeNeeded(true))
                Thread.Sleep(30000);
            while (runLogThread)
            {
                // CurrentConnectionMode is what the mode setters change, while the connectionMode
                // field is cleared only in the branch below. A mismatch means a disconnect has
                // been requested but not yet carried out.
                if (CurrentConnectionMode != ConnectionModes.Disconnected)
                {
                    DebugText(NotificationDetails.Level.All, "Job's Comforter: InitializeLaser(). reconnect = true");
                    connectionInProgress = true;
                    RunConnectionCycle();
                    DebugText(NotificationDetails.Level.All, "Job's Comforter: InitializeLaser(). Disconnect done");
                }
                else if (connectionMode != ConnectionModes.Disconnected)
                {
                    if (iSerial.IsOpen)
                        iSerial.Close();
                    connectionMode = ConnectionModes.Disconnected;
                    if (paramsList != null)
                        paramsList.Clear();
                    // The product and system IDs are reset so that nothing from the old laser
                    // survives into the next connection.
                    productID = SqlCeWrapper.Products.Null;
                    systemID = -1;
                    if (connectionHandler != null)
                    {
                        connectionHandler(false, iSerial.PortName, iSerial.BaudRate);
                    }
                    SetAccessLevelChangeEvent();
                }
                else
                {
                    // Already fully disconnected; short sleep to avoid spinning.
                    Thread.Sleep(500);
                }

                // Logging starts only on a live link with no pending reconnect request.
                if (iSerial.connected && !reconnect)
                {
                    do
                    {
                        LoadParamsFromDatabase();
                        DebugText(NotificationDetails.Level.All, "Job's Comforter: InitializeLaser(). RescanCOMports done");
                        // Without help queries, or when offline, parameters come from the EEPROM
                        // map. Otherwise the help listing must load and checksum detection must
                        // succeed before LogLoop runs.
                        if (!UseHelpQuery || connectionMode == ConnectionModes.Offline)
                        {
                            ApplyEpromMap();
                            DebugText(NotificationDetails.Level.All, "Job's Comforter: InitializeLaser(). ResetSaveThread done");
                            UpdateLatestData();
                            // Ethernet and USB EP modes set accessPending before logging begins.
                            if(connectionMode == ConnectionModes.EthernetEP || connectionMode == ConnectionModes.UsbEP)
                                accessPending = true;
                            connectionInProgress = false;
                            LogLoop();
                        }
                        else if (LoadHelp())
                        {
                            UpdateLatestData();
                            if (DetectChecksumSupport())
                            {
                                if (connectionMode == ConnectionModes.EthernetEP || connectionMode == ConnectionModes.UsbEP)
                                    accessPending = true;
                                connectionInProgress = false;
                                LogLoop();
                            }
                        }
                        // LogLoop returning with rereadParams set reloads parameters and logs
                        // again without a full reconnect.
                        if (rereadParams == false) break;
                    } while (runLogThread);
                }
                // The next connection pass waits for the EEPROM description thread to finish.
                while (eepromDescriptionThreadRunning && runLogThread)
                    Thread.Sleep(1000);
            }
            // On shutdown, the latest-data table is flushed, the power meter closed and listeners
            // told the link is down, before logThreadRunning is cleared.
            sqlCe.FlushLatestDataTable(true);
            if (powerMeter != null)
                powerMeter.Close();
            if (connectionHandler != null)
            {
                connectionHandler(false, iSerial.PortName, iSerial.BaudRate);
            }
            logThreadRunning = false;
        }
    }
}
