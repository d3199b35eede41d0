/*
 * Drives a logging device over two XML connections: the inherited port carries start and stop
 * commands and live readings, and a second XmlPort at the same IP address carries old-data
 * requests and replies. Open connects both ports and sends the start command; Close sends the stop
 * command at most once and disconnects both. CheckForNewData polls both ports and hands each
 * message to ProcessXml, which routes it by marker. Live values update the shared paramsList in
 * memory, while old values are merged into the SQL CE store and announced through SetNewDataEvent
 * when a batch ends.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Globalization;
using System.IO;
using System.Xml;

using CommsLibrary;

namespace BaseGui
{
    public class XmlDataLogger : XmlPort
    {
        public bool DownloadGood;
        public bool closeProcedure;
        private const string StartLoggingCommand = "[start logging command]";
        private const string PeriodParam = "[period param]";
        private const string StopLoggingCommand = "[stop logging command]";
        private const string OldDataRequestStart = "[old data request start]";
        private const string OldDataRequestFrom = "[old data request from]";
        private const string OldDataRequestTo = "[old data request to]";
        private const string OldDataRequestEnd = "[old data request end]";
        private const string LiveDataMarker = "[live data marker]";
        private const string OldDataMarker = "[old data marker]";
        private const string OldDataEndMarker = "[old data end marker]";
        private const string NewDataMarker = "[new data marker]";
        private const string LiveDataStart = "[live data start]";
        private const string LiveDataEnd = "[live data end]";
        private const string LiveDeclaration = "[live declaration]";
        private const string LiveRootTag = "[live root tag]";
        private const string LiveTimeStampTag = "[live time stamp tag]";
        private const string LiveParamTag = "[live param tag]";
        private const string LiveNameTag = "[live name tag]";
        private const string LiveUnitsTag = "[live units tag]";
        private const string LiveValueTag = "[live value tag]";
        private const string ValueSearch = "[value search]";
        private const string ValueReplace = "[value replace]";
        private const string NamespaceMarker = "[namespace marker]";
        private const string OldDataStart = "[old data start]";
        private const string OldDataEnd = "[old data end]";
        private const string OldDeclaration = "[old declaration]";
        private const string OldRootTag = "[old root tag]";
        private const string OldParamTag = "[old param tag]";
        private const string OldTimeTag = "[old time tag]";
        private const string TimeSqlParameter = "[time sql parameter]";
        private const string TimeCondition = "[time condition]";
        private const string OldValueTag = "[old value tag]";
        private const string EndDataStart = "[end data start]";
        private const string EndDataEnd = "[end data end]";
        private const string EndDeclaration = "[end declaration]";
        private const string EndRootTag = "[end root tag]";
        private const string EndElementTag = "[end element tag]";

        internal bool isLogging;
        /// <summary>
        /// Shared source of the parameter list, database wrapper, product and system IDs, and the
        /// runLogThread and pausePurge values that this class reads or updates.
        /// </summary>
        private DataLogger _dataLogger;
        /// <summary>
        /// Makes Close send the stop command only once per Open; it is reset only when Open sends
        /// the start command.
        /// </summary>
        private bool _stopSent;
        /// <summary>
        /// Set when ProcessOldData stores at least one row, and cleared when the end-of-batch
        /// message raises the new-data event.
        /// </summary>
        private bool _oldDataWritten;
        /// <summary>
        /// Separate connection for old-data requests and replies, so history traffic is read apart
        /// from live messages.
        /// </summary>
        private XmlPort _oldDataPort = new XmlPort();
        /// <summary>
        /// Spans already requested for each parameter, which GetOldData uses to skip or shorten
        /// repeat requests; emptied on Open and Close.
        /// </summary>
        private List<CachedRange> _requestedRanges = new List<CachedRange>();

        public XmlDataLogger(DataLogger _dataLogger)
        {
            this._dataLogger = _dataLogger;
        }

        public override void Open()
        {
            // The old-data port copies the address after base.Open so it targets the same device;
            // it is opened even when the main port did not connect.
            base.Open();
            _oldDataPort.IPAddress = base.IPAddress;
            _oldDataPort.Open();
            _requestedRanges.Clear();
            if (base.connected)
            {
                // The start command carries the logger's period as text, e.g. StartLoggingCommand
                // followed by "5" for a period of 5.
                base.SendCommand(StartLoggingCommand + _dataLogger.periodEP.ToString());
                _stopSent = false;
                _dataLogger.databasePeriod = 0;
            }
        }

        public override void Close()
        {
            // The stop command needs the period reported by the device. If GetParam fails, nothing
            // is sent, but _stopSent is still set, so a later Close does not retry.
            if (base.connected && !_stopSent)
            {
                _stopSent = true;
                int period;
                if (base.GetParam(PeriodParam, out period))
                    base.SendCommand(StopLoggingCommand + period.ToString());
            }
            base.Close();
            _oldDataPort.Close();
            _requestedRanges.Clear();
        }

        /// <summary>
        /// Asks the device for one parameter's stored values between from and to, unless that span
        /// was already requested since the last Open.
        /// </summary>
        public void GetOldData(string param, DateTime from, DateTime to)
        {
            if (!_oldDataPort.connected)
                return;

            bool alreadyRequested = false;
            foreach (CachedRange range in _requestedRanges)
            {
                if (range.ParamName != param)
                    continue;
                // A request that lies wholly inside a cached span is dropped.
                if (from >= range.From && to <= range.To)
                {
                    alreadyRequested = true;
                    break;
                }
                // A request that starts earlier and ends inside a cached span is cut to end at
                // that span's start. With a cached span of 10:00–12:00, a request for 09:00–11:00
                // sends 09:00–10:00. The shortened value of to carries into later comparisons and
                // into the cache. Requests that start inside a span and end after it are sent
                // unchanged.
                if (from < range.From && to >= range.From && to <= range.To)
                    to = range.From;
            }
            if (alreadyRequested)
                return;

            // Both bounds go out as UTC text in the current culture's DateTime.ToString format.
            string request = OldDataRequestStart + param + OldDataRequestFrom + from.ToUniversalTime().ToString()
                + OldDataRequestTo + to.ToUniversalTime().ToString() + OldDataRequestEnd;
            _oldDataPort.WriteLine(request);

            // The cache is capped: once it holds 10000 spans it is emptied and this span is not
            // stored, though its request has already been sent.
            if (_requestedRanges.Count >= 10000)
            {
                _requestedRanges.Clear();
                return;
            }
            CachedRange newRange = new CachedRange();
            newRange.ParamName = param;
            newRange.From = from;
            newRange.To = to;
            _requestedRanges.Add(newRange);
        }

        /// <summary>
        /// Markers are tested in this order, so a message containing more than one goes to the
        /// first match; messages with none go to the base class.
        /// </summary>
        public override void ProcessXml(string xml)
        {
            if (xml.Contains(LiveDataMarker))
                ProcessLiveData(xml);
            else if (xml.Contains(OldDataMarker))
                ProcessOldData(xml);
            else if (xml.Contains(OldDataEndMarker))
                ProcessOldDataEnd(xml);
            else
                base.ProcessXml(xml);
        }

        /// <summary>
        /// Returns true only when a live message read in this call contained the new-data marker;
        /// old-data messages never set the result.
        /// </summary>
        public bool CheckForNewData()
        {
            bool newData = false;
            // The live read is skipped when the mutex is not obtained, and the finally block
            // releases the mutex only after it was taken.
            if (base.connected && base.GetMutex())
            {
                try
                {
                    if (base.DataAvailable)
                    {
                        string xml = base.ReadXml();
                        newData = xml.Contains(NewDataMarker);
                        ProcessXml(xml);
                    }
                }
                finally
                {
                    base.ReleaseMutex();
                }
            }
            if (_oldDataPort.connected)
            {
                // Drains every pending old-data message, and stops early when the DataLogger
                // clears runLogThread.
                while (_dataLogger.runLogThread && _oldDataPort.DataAvailable)
                {
                    string oldXml = _oldDataPort.ReadXml();
                    ProcessXml(oldXml);
                }
            }
            return newData;
        }

        /// <summary>
        /// Expects a declaration, a root, a time stamp and then param elements, each with a name,
        /// an optional units element and a value. The one shared time stamp is applied to every
        /// parameter this message updates.
        /// </summary>
        private void ProcessLiveData(string xml)
        {
            xml = xml.TrimStart();
            if (!xml.StartsWith(LiveDataStart) || !xml.EndsWith(LiveDataEnd))
                return;

            StringReader stringReader = new StringReader(xml);
            XmlReader reader = XmlReader.Create(stringReader);
            try
            {
                if (reader.Read() && reader.NodeType == XmlNodeType.XmlDeclaration && reader.Name == LiveDeclaration
                    && reader.Read() && reader.NodeType == XmlNodeType.Element && reader.Name == LiveRootTag
                    && reader.Read() && reader.NodeType == XmlNodeType.Element && reader.Name == LiveTimeStampTag
                    && reader.Read())
                {
                    // The time stamp is hex seconds scaled to ticks, counted from 0001-01-01 UTC:
                    // hex 3C is 60 seconds, or 600,000,000 ticks. Values that land in year 1900 or
                    // earlier leave paramsList entries untouched below.
                    _dataLogger.paramsList.timeStamp = new DateTime(long.Parse(reader.ReadContentAsString(), NumberStyles.HexNumber, null) * 10000000L, DateTimeKind.Utc);
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element && reader.Name == LiveParamTag
                            && reader.Read() && reader.NodeType == XmlNodeType.Element && reader.Name == LiveNameTag
                            && reader.Read())
                        {
                            string paramName = reader.ReadContentAsString();
                            // ReadContentAsString leaves the reader on the name's end tag, so this
                            // Read moves on to the units or value element.
                            if (reader.Read())
                            {
                                if (reader.NodeType == XmlNodeType.Element && reader.Name == LiveUnitsTag && reader.Read())
                                {
                                    reader.ReadContentAsString();
                                    reader.Read();
                                }
                                if (reader.NodeType == XmlNodeType.Element && reader.Name == LiveValueTag)
                                {
                                    string value = reader.ReadElementContentAsString();
                                    // Any ValueSearch text inside the value is replaced by
                                    // ValueReplace before it is parsed.
                                    if (value.Contains(ValueSearch))
                                        value = value.Replace(ValueSearch, ValueReplace);
                                    if (_dataLogger.paramsList.timeStamp.Year > 1900)
                                    {
                                        LinkedListNode<LogData> node = _dataLogger.paramsList.First;
                                        // Only the first paramsList entry with a matching name is
                                        // updated; names that are not in the list are ignored.
                                        while (node != null && node.Value.param != paramName)
                                            node = node.Next;
                                        if (node != null)
                                        {
                                            node.Value.timeStamp = _dataLogger.paramsList.timeStamp;
                                            node.Value.text = value;
                                            uint raw;
                                            // The hex text is the bit pattern of a
                                            // single-precision float, so 3F800000 gives 1.0 and
                                            // the text becomes "1". Text that is not hex keeps its
                                            // raw form, with dataValid false and NaN data.
                                            if (uint.TryParse(value, NumberStyles.HexNumber, null, out raw))
                                            {
                                                node.Value.dataValid = true;
                                                node.Value.data = BitConverter.ToSingle(BitConverter.GetBytes(raw), 0);
                                                node.Value.text = node.Value.data.ToString();
                                            }
                                            else
                                            {
                                                node.Value.dataValid = false;
                                                node.Value.data = float.NaN;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (XmlException) { }
            // A malformed message is abandoned at the XmlException, and entries already updated
            // keep their new values.
            reader.Close();
            stringReader.Close();
            stringReader.Dispose();
        }

        private void ProcessOldData(string xml)
        {
            // pausePurge on the shared DataLogger is raised while this batch is written and
            // lowered again at the end.
            _dataLogger.pausePurge++;
            xml = xml.TrimStart();
            // When the namespace marker is present, the parameter name is taken from the param
            // element's namespace URI instead of its text content.
            bool hasNamespace = xml.Contains(NamespaceMarker);
            if (xml.StartsWith(OldDataStart) && xml.EndsWith(OldDataEnd))
            {
                StringReader stringReader = new StringReader(xml);
                XmlReader reader = XmlReader.Create(stringReader);
                if (reader.Read() && reader.NodeType == XmlNodeType.XmlDeclaration && reader.Name == OldDeclaration
                    && reader.Read() && reader.NodeType == XmlNodeType.Element && reader.Name == OldRootTag
                    && reader.Read() && reader.NodeType == XmlNodeType.Element && reader.Name == OldParamTag)
                {
                    string paramName;
                    if (!hasNamespace)
                        paramName = reader.Read() ? reader.ReadContentAsString() : "";
                    else
                        paramName = reader.NamespaceURI;

                    int paramID = _dataLogger.sqlCe.GetParamID(_dataLogger.productID, paramName);
                    SqlCeResultSet existing = null;
                    DateTime lastTime = new DateTime(1900, 1, 1);
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element && reader.Name == OldTimeTag && reader.Read())
                        {
                            DateTime time = new DateTime(long.Parse(reader.ReadContentAsString(), NumberStyles.HexNumber, null) * 10000000L, DateTimeKind.Utc);
                            // Existing rows are queried once per message, with the first sample's
                            // time bound to TimeSqlParameter in TimeCondition; later samples are
                            // checked against that same result set.
                            if (existing == null)
                            {
                                List<SqlCeParameter> parameters = new List<SqlCeParameter>();
                                parameters.Add(new SqlCeParameter(TimeSqlParameter, time));
                                existing = _dataLogger.sqlCe.ReadData(_dataLogger.systemID, paramID, TimeCondition, parameters);
                                parameters.Clear();
                            }
                            if (reader.Read() && reader.NodeType == XmlNodeType.Element && reader.Name == OldValueTag && reader.Read())
                            {
                                string value = reader.ReadContentAsString();
                                if (time.Year > 1900)
                                {
                                    float data = float.NaN;
                                    bool valid = false;
                                    uint raw;
                                    if (uint.TryParse(value, NumberStyles.HexNumber, null, out raw))
                                    {
                                        valid = true;
                                        data = BitConverter.ToSingle(BitConverter.GetBytes(raw), 0);
                                    }
                                    else
                                    {
                                        valid = false;
                                        data = float.NaN;
                                    }
                                    // If ReadData returned no result set, no samples from this
                                    // message are written.
                                    if (existing != null)
                                    {
                                        // Merge step that expects samples and stored rows both to
                                        // ascend by time: the cursor advances until a stored time
                                        // reaches the sample's time. With stored times 10, 20, 30
                                        // and samples 10, 15, 20, sample 10 matches and is
                                        // skipped, 15 stops the cursor at 20 and is written, and
                                        // 20 matches and is skipped.
                                        while (lastTime < time && existing.Read())
                                            lastTime = existing.GetDateTime(0);
                                        if (lastTime != time)
                                        {
                                            // Valid samples are stored as floats, and the rest as
                                            // their raw text.
                                            if (valid)
                                                _dataLogger.sqlCe.WriteData(_dataLogger.systemID, paramID, time, data);
                                            else
                                                _dataLogger.sqlCe.WriteData(_dataLogger.systemID, paramID, time, value);
                                            _oldDataWritten = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (existing != null)
                    {
                        existing.Close();
                        existing.Dispose();
                    }
                }
                reader.Close();
                stringReader.Close();
                stringReader.Dispose();
            }
            _dataLogger.pausePurge--;
        }

        /// <summary>
        /// Raises one OldDataAllParams event per batch end, and only when some old row was written
        /// since the last one; otherwise the marker is consumed without effect.
        /// </summary>
        private void ProcessOldDataEnd(string xml)
        {
            xml = xml.TrimStart();
            if (!xml.StartsWith(EndDataStart) || !xml.EndsWith(EndDataEnd))
                return;

            StringReader stringReader = new StringReader(xml);
            XmlReader reader = XmlReader.Create(stringReader);
            if (reader.Read() && reader.NodeType == XmlNodeType.XmlDeclaration && reader.Name == EndDeclaration
                && reader.Read() && reader.NodeType == XmlNodeType.Element && reader.Name == EndRootTag
                && reader.Read() && reader.NodeType == XmlNodeType.Element && reader.Name == EndElementTag
                && reader.Read() && _oldDataWritten)
            {
                _dataLogger.SetNewDataEvent(NewData.Type.OldDataAllParams);
                _oldDataWritten = false;
            }
            reader.Close();
            stringReader.Close();
            stringReader.Dispose();
        }

        /// <summary>
        /// One requested span for a parameter, holding from and to as passed to GetOldData, before
        /// the UTC conversion used in the request text.
        /// </summary>
        private class CachedRange
        {
            public string ParamName;
            public DateTime From;
            public DateTime To;
        }
    }
}
