/*
 * Builds and maintains the parameter list for a device's EEPROM-style settings, fills in their
 * values and manages a table of named device ports. ApplyEpromMap picks a map from the product and
 * software version; when offline it first reads that version from the database. The chosen map
 * then either loads a fixed list of entries from the database (LoadEpromParams) or builds the list
 * from the device and starts a background thread (StartDescriptionThread, FillEpromDescriptions).
 * That thread fetches descriptions over the serial link. Every path appends to the shared
 * paramsList, which UpdateLatestData later walks to fill each entry's latest stored value and
 * timestamps. LoadPortTable fills pendingItems, which WritePort and ReadPort search by label.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DraveLia;
using CommsLibrary;
using System.Data.SqlServerCe;
using System.Threading;

namespace BaseGui
{
    public partial class DataLogger
    {
        /// <summary>
        /// Sets epromMapID in two stages. It first works out softwareVersion (offline only), then
        /// maps the product and version to a map ID. A Dynamic result starts the device-driven
        /// path; any other result loads the entries from the database straight away.
        /// </summary>
        void ApplyEpromMap()
        {
            // Only offline mode reads the version from stored data; online, softwareVersion keeps
            // whatever value it already had.
            if (connectionMode == ConnectionModes.Offline)
            {
                LogData latest;
                // The -1 start value keeps a failed lookup below every threshold, so Avia falls to
                // AviaX, Mopa to Mopa and the Verdi group to Verdi, while ChameleonXR leaves
                // epromMapID unchanged.
                softwareVersion = -1;
                latest = GetLatestData("Powr: Software version");
                if (latest != null)
                {
                    SqlCeResultSet rs;
                    // The numeric table is tried first; the text table below is only read when
                    // this returns no row.
                    rs = sqlCe.ReadData(systemID, latest.ParamID, "select SD from DMXData where LatestDataID = ?", null);
                    if (rs != null && rs.Read())
                    {
                        softwareVersion = rs.GetFloat(1);
                        rs.Close();
                        rs.Dispose();
                    }
                    else
                    {
                        // Fallback: the version is parsed out of stored text instead of a number.
                        rs = sqlCe.ReadData(systemID, latest.ParamID, "select TD from DMXData2 where LatestDataID = ?", null);
                        if (rs != null && rs.Read())
                        {
                            string text;
                            text = sqlCe.GetString(rs.GetInt32(2));
                            // The text must be longer than 10 characters. The first 8 are dropped
                            // and the rest is trimmed and split on commas. For example, a
                            // remainder of "7.645, B" gives the parts "7.645" and " B", so the
                            // version becomes 7.645.
                            if (text.Length > 10)
                            {
                                text = text.Substring(8).Trim();
                                string[] parts;
                                parts = text.Split(new char[] { ',' });
                                // At least two comma-separated fields are required; a single field
                                // leaves softwareVersion at -1.
                                if (parts.GetUpperBound(0) > 0)
                                {
                                    // The success result of TryParse is ignored.
                                    MyFloat.TryParse(parts[0], out softwareVersion);
                                }
                            }
                            rs.Close();
                            rs.Dispose();
                        }
                    }
                }
            }
            switch (productID)
            {
                case SqlCeWrapper.Products.Avia266:
                case SqlCeWrapper.Products.Avia355_14:
                case SqlCeWrapper.Products.Avia355_5:
                case SqlCeWrapper.Products.Avia355_7:
                case SqlCeWrapper.Products.Avia355_10:
                case SqlCeWrapper.Products.Avia355_X:
                case SqlCeWrapper.Products.Avia532:
                    {
                        // Thresholds are tested from highest to lowest, so the first match wins:
                        // 7.645 gives Avia14_v7_645, 7.6 gives Avia14_v7_573, 7.2 gives Avia14 and
                        // 6.9 gives AviaX.
                        if (softwareVersion >= 7.645f)
                        {
                            epromMapID = SqlCeWrapper.EpromMaps.Avia14_v7_645;
                        }
                        else if (softwareVersion >= 7.573f)
                        {
                            epromMapID = SqlCeWrapper.EpromMaps.Avia14_v7_573;
                        }
                        else if (softwareVersion >= 7.0f)
                        {
                            epromMapID = SqlCeWrapper.EpromMaps.Avia14;
                        }
                        else
                        {
                            epromMapID = SqlCeWrapper.EpromMaps.AviaX;
                        }
                    }
                    break;
                case SqlCeWrapper.Products.Mopa266:
                case SqlCeWrapper.Products.Mopa355:
                case SqlCeWrapper.Products.Mopa532:
                    {
                        // Same descending test for Mopa; for example 2.8 is below 2.83 but at
                        // least 2.7941, so Mopa_v2_7941 is chosen.
                        if (softwareVersion >= 3.228f)
                        {
                            epromMapID = SqlCeWrapper.EpromMaps.Mopa_v3_228;
                        }
                        else if (softwareVersion >= 2.83f)
                        {
                            epromMapID = SqlCeWrapper.EpromMaps.Mopa_v2_83;
                        }
                        else if (softwareVersion >= 2.7941f)
                        {
                            epromMapID = SqlCeWrapper.EpromMaps.Mopa_v2_7941;
                        }
                        else
                        {
                            epromMapID = SqlCeWrapper.EpromMaps.Mopa;
                        }
                    }
                    break;
                case SqlCeWrapper.Products.ChameleonXR:
                    {
                        // Below 7.1 this branch assigns nothing, so epromMapID keeps its previous
                        // value.
                        if (softwareVersion >= 7.1f)
                        {
                            epromMapID = SqlCeWrapper.EpromMaps.Verdi_7_1T;
                        }
                    }
                    break;
                case SqlCeWrapper.Products.ChameleonUltra:
                case SqlCeWrapper.Products.Null:
                case SqlCeWrapper.Products.VerdiDuo:
                case SqlCeWrapper.Products.VerdiUno:
                case SqlCeWrapper.Products.VerdiV18:
                case SqlCeWrapper.Products.Talisker:
                    {
                        // Version 10.19 with a suffix whose first letter is 'F' or later is
                        // treated like 10.2. The empty-string check guards the [0] index. Equality
                        // with 10.19f is exact float comparison.
                        if (softwareVersion >= 10.2f ||
                            (softwareVersion == 10.19f && softwareVersionSuffix != "" && softwareVersionSuffix[0] >= 'F'))
                        {
                            epromMapID = SqlCeWrapper.EpromMaps.Verdi_v10_20;
                        }
                        else if (softwareVersion >= 10.0f)
                        {
                            epromMapID = SqlCeWrapper.EpromMaps.Verdi_v10_00;
                        }
                        else
                        {
                            epromMapID = SqlCeWrapper.EpromMaps.Verdi;
                        }
                    }
                    break;
                case SqlCeWrapper.Products.DaytonaSeed:
                case SqlCeWrapper.Products.DaytonaHead:
                case SqlCeWrapper.Products.DaytonaFiber1:
                case SqlCeWrapper.Products.DaytonaFiber2:
                case SqlCeWrapper.Products.DaytonaHeadless:
                case SqlCeWrapper.Products.Daytona355:
                case SqlCeWrapper.Products.Daytona532:
                case SqlCeWrapper.Products.DaytonaIR:
                    {
                        // The Daytona family is given no fixed map; its parameter list is built
                        // from the device.
                        epromMapID = SqlCeWrapper.EpromMaps.Dynamic;
                    }
                    break;
                default:
                    {
                        epromMapID = SqlCeWrapper.EpromMaps.Null;
                    }
                    break;
            }
            // A Dynamic map returns before the database load; the device-driven path runs instead.
            if (epromMapID != SqlCeWrapper.EpromMaps.Dynamic)
            {
                LoadEpromParams(epromMapID);
                return;
            }
            else
            {
                StartDescriptionThread();
            }
        }
        /// <summary>
        /// Pairs parameter rows from rsParam with map rows from rs. For each map row, rsParam is
        /// moved forward until the number taken from its parameter name equals the map row's DataID
        /// column. rsParam is never rewound, so a map row whose number has already been passed
        /// exhausts it, and no later row can match.
        /// </summary>
        void LoadEpromParams(global::BaseGui.SqlCeWrapper.EpromMaps epromMapID)
        {
            SqlCeCommand cmd;
            cmd = new SqlCeCommand();
            cmd.CommandText = "select ProductID from EpromMaps where EpromMapID = ?";
            cmd.Parameters.Clear();
            cmd.Parameters.Add("@ProductID", SqlCeWrapper.Products.Null);
            SqlCeResultSet rsParam;
            rsParam = sqlCe.ExecuteReader(cmd);
            if (rsParam != null)
            {
                if (rsParam.Read())
                {
                    cmd.CommandText = "select EpromMapID, Param, DataID, Description, AccessLevel, Bits from EpromMap where ProductID = ?";
                    cmd.Parameters.Clear();
                    cmd.Parameters.Add("@EpromMapID", (int)epromMapID);

                    SqlCeResultSet rs;
                    rs = sqlCe.ExecuteReader(cmd);
                    bool legacyProduct;
                    bool splitLabels;
                    legacyProduct = false;
                    splitLabels = false;
                    // legacyProduct covers the Avia and Mopa products; it only matters for label
                    // rewriting below.
                    if (productID == SqlCeWrapper.Products.Avia266 || productID == SqlCeWrapper.Products.Avia355_10
                        || productID == SqlCeWrapper.Products.Avia355_14 || productID == SqlCeWrapper.Products.Avia355_5
                        || productID == SqlCeWrapper.Products.Avia355_7 || productID == SqlCeWrapper.Products.Avia355_X
                        || productID == SqlCeWrapper.Products.Avia532 || productID == SqlCeWrapper.Products.Mopa266
                        || productID == SqlCeWrapper.Products.Mopa355 || productID == SqlCeWrapper.Products.Mopa532)
                    {
                        legacyProduct = true;
                    }
                    // splitLabels is set for Avia from version 7.572 and for Mopa from 3.2.
                    if (productID == SqlCeWrapper.Products.Avia266 || productID == SqlCeWrapper.Products.Avia355_10
                        || productID == SqlCeWrapper.Products.Avia355_14 || productID == SqlCeWrapper.Products.Avia355_5
                        || productID == SqlCeWrapper.Products.Avia355_7 || productID == SqlCeWrapper.Products.Avia355_X
                        || productID == SqlCeWrapper.Products.Avia532)
                    {
                        if (softwareVersion >= 7.572f)
                        {
                            splitLabels = true;
                        }
                    }
                    if (productID == SqlCeWrapper.Products.Mopa266 || productID == SqlCeWrapper.Products.Mopa355
                        || productID == SqlCeWrapper.Products.Mopa532)
                    {
                        if (softwareVersion >= 3.2f)
                        {
                            splitLabels = true;
                        }
                    }
                    while (rs.Read())
                    {
                        int mapIndex;
                        string suffix;
                        // The number is everything after the first three characters of the
                        // parameter name; "end" counts as 0. For example, a remainder of "12"
                        // gives 12. A remainder that is not numeric makes int.Parse throw.
                        suffix = rsParam.GetString(1).Substring(3);
                        if (suffix == "end")
                        {
                            mapIndex = 0;
                        }
                        else
                        {
                            mapIndex = int.Parse(suffix);
                        }

                        // rsParam's current row is compared first, so consecutive map rows can
                        // match without advancing.
                        while (mapIndex != rs.GetInt32(2) && rsParam.Read())
                        {
                            suffix = rsParam.GetString(1).Substring(3);
                            mapIndex = suffix == "end" ? 0 : int.Parse(suffix);
                        }
                        // A map row with no matching parameter row adds nothing.
                        if (mapIndex == rs.GetInt32(2))
                        {
                            LogData data;
                            data = new LogData();
                            data.ParamID = rsParam.GetInt32(0);
                            data.param = rsParam.GetString(1);
                            data.description = sqlCe.GetString(rs.GetInt32(3));
                            // An interval of -1, zero timestamps and dataValid false mark an entry
                            // that has no value yet; UpdateLatestData fills these in later.
                            data.interval = -1;
                            data.paramType = SqlCeWrapper.ParamType.Eprom;
                            data.accessLevel = AccessLevel.Service;
                            data.timeStamp = new DateTime(0);
                            data.databaseTimeStamp = new DateTime(0);
                            data.dataValid = false;
                            data.log = true;
                            // DataState is reset to its default only when the fifth selected
                            // column is false.
                            if (rs.GetBoolean(4) == false)
                            {
                                data.DataState = default(SqlCeWrapper.EntryKind);
                            }
                            data.width = rs.GetByte(5);
                            // splitLabels takes precedence: "(ht)" becomes "(s+l)". Legacy
                            // products below the split threshold get "(ss)", and all others keep
                            // "(ht)".
                            if (splitLabels == true)
                            {
                                data.param = data.param.Replace("(ht)", "(s+l)");
                            }
                            else if (legacyProduct == true)
                            {
                                data.param = data.param.Replace("(ht)", "(ss)");
                            }
                            // Entries are appended to the shared paramsList, which
                            // UpdateLatestData and FillEpromDescriptions both walk.
                            paramsList.AddLast(data);
                        }
                    }

                    rs.Close();
                    rs.Dispose();
                }
                rsParam.Close();
                rsParam.Dispose();
            }

            cmd.Dispose();
        }
        /// <summary>
        /// Asks the device for a count, then adds each database parameter whose name number is
        /// below that count, and starts the description thread. If the device query fails, nothing
        /// is added and no thread starts.
        /// </summary>
        void StartDescriptionThread()
        {
            int seedDbNumber;
            if (iSerial.GetParam("RETURN SEEDXL", out seedDbNumber))
            {
                SqlCeCommand seedCmd;
                seedCmd = new SqlCeCommand();
                // Ordering is by name text, so with equal prefixes a number such as "10" sorts
                // before "2"; paramsList receives entries in that order.
                seedCmd.CommandText = "select ParamID, ParamName from dParam where ParamName like 'D%' order by ParamName";
                seedCmd.Parameters.Clear();
                seedCmd.Parameters.Add(StringLookup.dgf(118603), SqlCeWrapper.Products.Null);
                SqlCeResultSet seedRs;
                seedRs = sqlCe.ExecuteReader(seedCmd);
                if (seedRs != null)
                {
                    while (seedRs.Read())
                    {
                        // For example, a device count of 40 keeps names numbered 0 to 39.
                        // int.Parse throws if the text after the first three characters is not
                        // numeric.
                        if (int.Parse(seedRs.GetString(1).Substring(3)) < seedDbNumber)
                        {
                            LogData data;
                            data = new LogData();
                            data.ParamID = seedRs.GetInt32(0);
                            data.param = seedRs.GetString(1);
                            // An empty description marks the entry for FillEpromDescriptions to
                            // fill in.
                            data.description = "";
                            data.interval = -1;
                            data.paramType = SqlCeWrapper.ParamType.Eprom;
                            data.accessLevel = AccessLevel.Service;
                            data.timeStamp = new DateTime(0);
                            data.databaseTimeStamp = new DateTime(0);
                            data.dataValid = false;
                            data.log = true;
                            paramsList.AddLast(data);
                        }
                    }
                    seedRs.Close();
                    seedRs.Dispose();
                }
                seedCmd.Dispose();

                Thread thr;
                // The thread runs after this method returns and updates entries already in
                // paramsList; BelowNormal priority lets other work go first.
                thr = new Thread(new ThreadStart(FillEpromDescriptions));
                thr.Name = "GetDynamicEpromMapThread";
                thr.Priority = ThreadPriority.BelowNormal;
                thr.Start();
            }
        }
        /// <summary>
        /// Walks paramsList and queries the device for each EEPROM entry that still has an empty
        /// description. It stops early when runLogThread is cleared, the link drops or reconnect is
        /// set. eepromDescriptionThreadRunning is true while it runs.
        /// </summary>
        void FillEpromDescriptions()
        {
            DebugText(NotificationDetails.Level.Debug, "Starting GetDynamicEpromMapThread thread");
            eepromDescriptionThreadRunning = true;

            for (LinkedListNode<LogData> rec = paramsList.First; rec != null && runLogThread && iSerial.connected && !reconnect; rec = rec.Next)
            {
                if (rec.Value.paramType == SqlCeWrapper.ParamType.Eprom)
                {
                    if (rec.Value.description == "")
                    {
                        string[] name;
                        // The part after the first ':' of the parameter name is appended to the
                        // query; names without a colon are skipped.
                        name = rec.Value.param.Split(':');
                        if (name.GetUpperBound(0) > 0)
                        {
                            string sn;
                            sn = "RETURN SEEDXD" + name[1];
                            string val;
                            if (iSerial.GetParam(sn, out val))
                            {
                                // A reply is accepted only if it contains "<seedXD>" and no
                                // "<error>". The description is the text after its first colon,
                                // trimmed.
                                if (val.IndexOf("<seedXD>") >= 0 && val.IndexOf("<error>") == -1)
                                {
                                    name = val.Split(':');
                                    rec.Value.description = name[1].Trim();
                                }
                                else
                                {
                                    // A failed query gets a non-empty placeholder, so the entry is
                                    // not queried again on this pass.
                                    rec.Value.description = "** parameter not found **";
                                }
                            }
                            else
                            {
                                rec.Value.description = "** parameter not found **";
                            }
                            // Each queried entry waits one second unless the accelerate flag is
                            // set; 40 entries therefore take about 40 seconds.
                            if (acceleratEeepromDescriptionThread == false)
                            {
                                Thread.Sleep(1000);
                            }
                        }
                    }
                }
            }
            eepromDescriptionThreadRunning = false;
            DebugText(NotificationDetails.Level.Debug, "Exiting GetDynamicEpromMapThread");
        }
        /// <summary>
        /// One entry of the device port table: the kind token mapped to Phase, the device index,
        /// the cleaned label, and whether it is write-only.
        /// </summary>
        struct PendingItem
        {
            public SessionPhase Phase;
            public int Index;
            public string Label;
            public SessionFlag Flag;
            public enum SessionPhase { Default, Kind1, Kind2, Kind3, Kind4, Kind5, Kind6, Kind7, };
            public enum SessionFlag { Normal, WriteOnly, };
        }
        /// <summary>
        /// Reads port entries from index 0 upward, to at most 511. The scan stops at the first
        /// failed query, malformed reply, index mismatch or unrecognised kind. Each accepted entry
        /// is added to pendingItems and saved to the database.
        /// </summary>
        void LoadPortTable()
        {
            int index;
            bool more;
            index = 0;
            more = true;
            // Clearing first means pendingItems reflects only this scan.
            pendingItems.Clear();
            while (more && index < 512)
            {
                string reply;
                if (iSerial.GetParam("RETURN XD" + index.ToString(), out reply))
                {
                    string[] parts;
                    int number;
                    parts = reply.Split(new char[] { ' ' });
                    // The reply is split on single spaces and needs at least three tokens, the
                    // first equal to the index. For index 5 the reply must start with "5 ". Only
                    // the third token becomes the label.
                    if (parts.GetUpperBound(0) >= 2 && int.TryParse(parts[0], out number) && number == index)
                    {
                        PendingItem item;
                        item = new PendingItem();
                        item.Phase = PendingItem.SessionPhase.Default;
                        string kind;
                        kind = parts[1];
                        // Each kind token is compared with looked-up strings; a token matching
                        // none of them ends the scan without adding this entry.
                        if (kind == StringLookup.dgf(116948))
                        {
                            item.Phase = PendingItem.SessionPhase.Default;
                        }
                        else if (kind == StringLookup.dgf(116956))
                        {
                            item.Phase = PendingItem.SessionPhase.Kind1;
                        }
                        else if (kind == StringLookup.dgf(116772))
                        {
                            item.Phase = PendingItem.SessionPhase.Kind2;
                        }
                        else if (kind == StringLookup.dgf(116780))
                        {
                            item.Phase = PendingItem.SessionPhase.Kind3;
                        }
                        else if (kind == StringLookup.dgf(116784))
                        {
                            item.Phase = PendingItem.SessionPhase.Kind4;
                        }
                        else if (kind == StringLookup.dgf(116798))
                        {
                            item.Phase = PendingItem.SessionPhase.Kind5;
                        }
                        else if (kind == StringLookup.dgf(116740))
                        {
                            item.Phase = PendingItem.SessionPhase.Kind6;
                        }
                        else if (kind == StringLookup.dgf(116736))
                        {
                            item.Phase = PendingItem.SessionPhase.Kind7;
                        }
                        else
                        {
                            more = false;
                        }
                        if (more)
                        {
                            item.Index = index;
                            item.Label = parts[2];
                            // Prefixes are checked in sequence, each at most once, so "Dev:Test:X"
                            // becomes "Test:X" and then "X".
                            if (item.Label.StartsWith("Dev:"))
                            {
                                item.Label = item.Label.Substring(4);
                            }
                            if (item.Label.StartsWith("Test:"))
                            {
                                item.Label = item.Label.Substring(5);
                            }
                            if (item.Label.StartsWith("Eng:"))
                            {
                                item.Label = item.Label.Substring(4);
                            }
                            // Suffix checks also run in sequence, so several can apply. Each
                            // branch removes a fixed 3 or 4 characters, and two of them also mark
                            // the entry WriteOnly.
                            if (item.Label.EndsWith(StringLookup.dgf(116766)))
                            {
                                item.Label = item.Label.Substring(0, item.Label.Length - 3);
                            }
                            if (item.Label.EndsWith(StringLookup.dgf(116762)))
                            {
                                item.Label = item.Label.Substring(0, item.Label.Length - 4);
                            }
                            if (item.Label.EndsWith(StringLookup.dgf(116839)))
                            {
                                item.Label = item.Label.Substring(0, item.Label.Length - 3);
                                item.Flag = PendingItem.SessionFlag.WriteOnly;
                            }
                            if (item.Label.EndsWith(StringLookup.dgf(116835)))
                            {
                                item.Label = item.Label.Substring(0, item.Label.Length - 3);
                                item.Flag = PendingItem.SessionFlag.WriteOnly;
                            }
                            if (item.Label.EndsWith(StringLookup.dgf(116847)))
                            {
                                item.Label = item.Label.Substring(0, item.Label.Length - 4);
                            }
                            if (item.Label.EndsWith(StringLookup.dgf(116852)))
                            {
                                item.Label = item.Label.Substring(0, item.Label.Length - 4);
                            }
                            if (item.Label.EndsWith(StringLookup.dgf(116849)))
                            {
                                item.Label = item.Label.Substring(0, item.Label.Length - 4);
                            }
                            if (item.Label.EndsWith(StringLookup.dgf(116862)))
                            {
                                item.Label = item.Label.Substring(0, item.Label.Length - 4);
                            }
                            // The save passes true only for entries whose Phase is not Default and
                            // whose Flag is Normal.
                            pendingItems.Add(item);
                            sqlCe.SaveParam(productID, "Dev:" + item.Index.ToString(), item.Label, 1,
                                     item.Phase != PendingItem.SessionPhase.Default && item.Flag == PendingItem.SessionFlag.Normal);
                        }
                    }
                    else
                    {
                        more = false;
                    }
                }
                else
                {
                    more = false;
                }
                index++;
            }
        }
        /// <summary>
        /// Does two separate lookups by label. A WriteOnly entry gets the command sent, and its
        /// send result is returned (false if there is none). A Normal entry with the same label
        /// updates the value of the first paramsList entry whose description equals that label.
        /// </summary>
        public bool WritePort( string name, int data)
        {
            bool ret = false;
            int i;
            for (i = 0; i < pendingItems.Count && (pendingItems[i].Label != name || pendingItems[i].Flag != PendingItem.SessionFlag.WriteOnly); i++)
                ;
            if (i < pendingItems.Count)
            {
                // The command is built from two looked-up pieces around the device index, followed
                // by the value.
                string command = StringLookup.dgf(116801) + pendingItems[i].Index.ToString() + StringLookup.dgf(116815) + data.ToString();
                ret = iSerial.SendCommand(command);
            }
            for (i = 0; i < pendingItems.Count && (pendingItems[i].Label != name || pendingItems[i].Flag != PendingItem.SessionFlag.Normal); i++)
                ;
            if (i >= pendingItems.Count)
                return ret;
            LinkedListNode<LogData> node;
            // The paramsList match is by description, not by parameter name, so only entries
            // described with the port label are updated.
            for (node = paramsList.First; node != null && node.Value.description != pendingItems[i].Label; node = node.Next)
                ;
            if (node != null)
            {
                node.Value.data = data;
            }
            return ret;
        }
        /// <summary>
        /// Only Normal entries can be read; an unknown label returns false with an empty reply.
        /// </summary>
        public bool ReadPort( string name, out string reply)
        {
            bool ret = false;
            reply = "";
            int i;
            for (i = 0; i < pendingItems.Count && (pendingItems[i].Label != name || pendingItems[i].Flag != PendingItem.SessionFlag.Normal); i++)
                ;
            if (i >= pendingItems.Count)
                return ret;
            string query = "READ PORT" + pendingItems[i].Index.ToString();
            ret = iSerial.GetParam(query, out reply);
            return ret;
        }

        /// <summary>
        /// Refreshes every paramsList entry from the database. The latest-data record is used when
        /// one exists. Otherwise the newest Data row is read and a latest-data record is created
        /// from it, so the next pass takes the faster path. paramsList.timeStamp ends as the newest
        /// timestamp seen, and lastEpromReadTime as the newest EEPROM timestamp.
        /// </summary>
        void UpdateLatestData()
        {
            SqlCeResultSet rs = null;
            DebugText(NotificationDetails.Level.Debug, "Logging procedure started");
            gettingLatestData = true;
            // Resetting to tick 0 lets the maximum below start from the lowest possible time.
            paramsList.timeStamp = new DateTime(0);
            // pausePurge stays raised for the whole walk and is lowered after the loop, including
            // when the loop stops early.
            pausePurge++;

            LinkedListNode<LogData> node = paramsList.First;
            // An early stop leaves the remaining entries with their previous values.
            while (runLogThread && !reconnect && !rereadParams && node != null)
            {
                SqlCeWrapper.LatestData latest;
                latest = sqlCe.GetLatestData(systemID, node.Value.ParamID);
                if (latest != null)
                {
                    node.Value.latestDataID = latest.latestDataID;
                    node.Value.timeStamp = latest.lastTimeStamp;
                    node.Value.databaseTimeStamp = latest.firstTimeStamp;
                    if (node.Value.timeStamp > paramsList.timeStamp)
                        paramsList.timeStamp = node.Value.timeStamp;
                    if (latest.dataValid == true)
                    {
                        // Data is only overwritten when the stored value is valid; otherwise the
                        // previous value stays.
                        node.Value.data = latest.data;
                        node.Value.dataValid = true;
                    }
                    if (latest.textValid)
                    {
                        node.Value.text = sqlCe.GetString(latest.dataTextID);
                    }
                    if (node.Value.paramType == SqlCeWrapper.ParamType.Eprom)
                    {
                        if (node.Value.databaseTimeStamp > lastEpromReadTime)
                            lastEpromReadTime = node.Value.databaseTimeStamp;
                    }
                    // Offline, one looked-up parameter takes its text from serialNumber instead of
                    // the database.
                    if (connectionMode == ConnectionModes.Offline)
                    {
                        if( node.Value.param == StringLookup.dgf(117167) )
                        {
                            node.Value.text = serialNumber;
                        }                                
                    }
                }
                else
                {
                    // Columns are read by position from select *: 0 is the timestamp, 1 the value
                    // and 2 the text ID.
                    rs = sqlCe.ReadData(systemID, node.Value.ParamID, @"select * from Data where dParamID = ? order by TimeStamp desc limit 1", null);
                    if (rs != null)
                    {
                        if (rs.Read())
                        {
                            node.Value.timeStamp = rs.GetDateTime(0);
                            node.Value.databaseTimeStamp = rs.GetDateTime(0);
                            if (node.Value.timeStamp > paramsList.timeStamp)
                                paramsList.timeStamp = node.Value.timeStamp;
                            if (node.Value.paramType == SqlCeWrapper.ParamType.Eprom)
                            {
                                if (node.Value.databaseTimeStamp > lastEpromReadTime)
                                    lastEpromReadTime = node.Value.databaseTimeStamp;
                            }

                            if (rs.IsDBNull(1) == false)
                            {
                                node.Value.data = rs.GetFloat(1);
                                node.Value.dataValid = true;
                            }
                            if (rs.IsDBNull(2) == false)
                            {
                                node.Value.text = sqlCe.GetString(rs.GetInt32(2));
                            }
                            if (connectionMode == ConnectionModes.Offline)
                            {
                                if( node.Value.param == StringLookup.dgf(117167) )
                                {
                                    node.Value.text = serialNumber;
                                }
                            }
                            // The new record has a count of 1 and equal first and last timestamps;
                            // its ID is copied back to the entry after it is stored.
                            latest = new SqlCeWrapper.LatestData();
                            latest.systemID = systemID;
                            latest.paramID = node.Value.ParamID;
                            latest.firstTimeStamp = node.Value.timeStamp;
                            latest.lastTimeStamp = node.Value.timeStamp;
                            latest.count = 1;
                            latest.dataValid = node.Value.dataValid;
                            latest.textValid = (node.Value.text != null);
                            if( latest.dataValid == true )
                            {
                                latest.data = node.Value.data;
                            }
                            if( latest.textValid == true )
                            {
                                latest.dataTextID = sqlCe.GetStringID(node.Value.text);
                            }
                            sqlCe.SetLatestData(latest);
                            node.Value.latestDataID = latest.latestDataID;
                        }
                        rs.Close();
                        rs.Dispose();
                    }
                }
                node = node.Next;
                // logThreadTime is refreshed after every entry, so it shows the walk is still
                // progressing.
                logThreadTime = DateTime.Now;
            } // loop thru param list

            // Only offline does the handler receive the whole list once the walk ends, and only if
            // logging is still running.
            if (connectionMode == ConnectionModes.Offline)
            {
                if (runLogThread == true && newDataHandler != null)
                {
                    newDataHandler(paramsList);
                }
            }

            DebugText(NotificationDetails.Level.Debug, "Logging procedure completed");
            pausePurge--;

            gettingLatestData = false;
        }
    }
}
