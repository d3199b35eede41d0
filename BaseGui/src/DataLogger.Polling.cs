/*
 * Polls a device over a serial link once per cycle for each configured log parameter, stores each
 * value, validity flag, text and a shared cycle timestamp in its LogData entry, and later writes
 * changed or due values to a local database. PollSerialParams walks paramsList and takes each
 * value from a cached "KT,ALL" reply, a power meter, two special cases served by one device reply,
 * or a general request and reply. UpdatePowerMeterValue owns the power meter parameters and is
 * also called by PublishPowerMeterData to push power readings out between cycles.
 * WriteDataToDatabase must run after a poll, because it only considers entries whose timestamp
 * equals paramsList.timeStamp. It keeps a latest-data record per parameter to choose between
 * writing a row and extending a run of unchanged values, and CheckPurgeNeeded turns on purging
 * once the database file passes a size limit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using CommsLibrary;
//using UserControls; (no such namespace anywhere; nothing from it is used)
using DraveLia;

namespace BaseGui
{
    public partial class DataLogger
    {
        //******************************************************************************************************
        bool PollSerialParams()
        {
            // Each reading copies this stamp, and WriteDataToDatabase matches readings against
            // it.
            paramsList.timeStamp = DateTime.UtcNow;
            // Counts the entries filled this cycle; the method returns true only if at least one
            // was filled.
            int numDataPoints = 0;

            // These two spans detect a stalled link at the top of the loop: a query sent within
            // the last 5 s with no reply for 30 s or more ends the poll early. They are refreshed
            // after every entry.
            TimeSpan sinceLastQuery = DateTime.Now - iSerial.lastQuery;
            TimeSpan sinceLastReply = DateTime.Now - iSerial.lastReply;

            TimeSpan timeLastCheckedEprom = DateTime.Now - this.lastEpromReadTime;
            TimeSpan timeSinceConnectAttempt = DateTime.Now - connectAttemptTime;
            // When set, every entry is polled this cycle, whatever its interval or type.
            bool certaintyThreshold = false;
            if (epromMapID != SqlCeWrapper.EpromMaps.None)
            {
                // Fires when an EEPROM map is set and either 24 hours have passed since the last
                // full read and the connection is at least 5 minutes old, or a read was forced.
                // For example, a last read 25 hours ago with a connect attempt 3 minutes ago waits
                // until the 5-minute mark.
                if ((timeLastCheckedEprom.TotalHours >= 24 && timeSinceConnectAttempt.TotalMinutes >= 5) || forceReadEprom)
                {
                    certaintyThreshold = true;
                    forceReadEprom = false;
                    // Resetting the timer and the force flag here makes the full read happen once,
                    // not on every following cycle.
                    this.lastEpromReadTime = DateTime.Now;
                }
            }

            //just read the KT,ALL
            string[] ktAllSplit = null;
            // Only Paladin products use the combined KT,ALL reply, and it is forced fresh so the
            // 5-second cache in ReadKtAll is bypassed.
            if (productID == SqlCeWrapper.Products.Paladin || productID == SqlCeWrapper.Products.PaladinCompact145)
            {
                string tempGetInput;
                // The last two characters are cut off before splitting on '|'. If the read fails
                // or the reply is two characters or shorter, ktAllSplit stays null and the KT,ALL
                // branch below is skipped for every entry.
                if (ReadKtAll(out tempGetInput, true) && tempGetInput.Length > 2) // since terminated with \r\n
                    ktAllSplit = tempGetInput.Remove(tempGetInput.Length - 2, 2).Split(new char[] { '|' });
            }

            LinkedListNode<LogData> param = paramsList.First;
            // An early stop leaves the remaining entries with their previous timestamps, so
            // WriteDataToDatabase will not write them this cycle.
            while (param != null && runLogThread && false == reconnect && false == rereadParams && collectingData)//get all the numbers
            {
                if (sinceLastQuery.TotalSeconds < 5 && sinceLastReply.TotalSeconds >= 30)
                    break;

                // A Normal entry is due when cycleCounter is a multiple of its interval; with
                // interval 3 it is polled on cycles 0, 3, 6 and so on. Entries of other types are
                // polled only when certaintyThreshold is set.
                if (((this.cycleCounter % param.Value.interval == 0) &&
                     param.Value.paramType == SqlCeWrapper.ParamType.Normal) || certaintyThreshold)
                {
                    string getParamName = param.Value.param;

                    #region parse param
                    //parse for inline params
                    int indexOfDollar = getParamName.IndexOf('$');
                    string dollarReply = "";
                    // Each $name$ pair is replaced by the device reply to RQST:name, or by "ERROR"
                    // if that request fails. For example, "A$X$B" with reply "7" becomes "A7B".
                    // The search restarts from the start of the string after each substitution.
                    while (indexOfDollar != -1)
                    {
                        int indexOfDollar2 = getParamName.IndexOf('$', indexOfDollar + 1);
                        string dollarParam = getParamName.Substring(indexOfDollar + 1, indexOfDollar2 - indexOfDollar - 1);
                        if (iSerial.Transaction("RQST:" + dollarParam, out dollarReply))
                        {
                            getParamName = getParamName.Substring(0, indexOfDollar) + dollarReply +
                                getParamName.Substring(indexOfDollar2 + 1);
                        }
                        else
                        {
                            getParamName = getParamName.Substring(0, indexOfDollar) + "ERROR" +
                                getParamName.Substring(indexOfDollar2 + 1);
                        }
                        indexOfDollar = getParamName.IndexOf('$');
                    }


                    // append RQST if necessary, and do some special params first
                    if (productID == SqlCeWrapper.Products.OBIS_532 || productID == SqlCeWrapper.Products.C18 || productID == SqlCeWrapper.Products.G18 || productID == SqlCeWrapper.Products.GenesisCX)
                    {
                        // For these products, names containing "(" get RQST: appended, and other
                        // names get it as a prefix unless they already end with it. For every
                        // other product the prefix is always added.
                        if (getParamName.Contains("("))
                            getParamName = getParamName + "RQST:";
                        else if (!getParamName.EndsWith("RQST:"))
                            getParamName = "RQST:" + getParamName;
                    }
                    else
                        getParamName = "RQST:" + getParamName;
                    #endregion

                    #region read an ktAll param
                    // The branches are tried in this order: KT,ALL field, power meter, the 201 and
                    // 202 special cases, and then the general request. The first match handles the
                    // entry. A KT,ALL hit is stamped and counted here.
                    if (ktAllSplit != null && TryReadField(ktAllSplit, param.Value))
                    {
                        param.Value.timeStamp = paramsList.timeStamp;
                        numDataPoints++;
                    }
                    #endregion read a ktAll param
                    #region read a power meter param
                    else if (UpdatePowerMeterValue(param))
                    {
                        // A true return only means the power meter owns this parameter.
                        // UpdatePowerMeterValue stamps the entry itself, so the entry is counted
                        // only when the reading is valid.
                        if (param.Value.dataValid == true)
                        {
                            numDataPoints++;
                        }
                    }
                    #endregion read a power meter param

                    #region read vac
                    else if (getParamName == "RQST:201")// vac special case
                    {
                        string reply;
                        // Parameters 201 and 202 are both served from the RQST:205 reply, which
                        // must hold exactly two space-separated numbers; GetUpperBound(0) == 1
                        // means two elements. Any other shape leaves the entry untouched.
                        if (iSerial.Transaction("RQST:205", out reply))
                        {
                            string[] replyArray = reply.Split(new char[] { ' ' });
                            float vacH2O;
                            float vacbar;
                            if ((replyArray.GetUpperBound(0) == 1) &&
                                MyFloat.TryParse(replyArray[0], out vacbar) &&
                                MyFloat.TryParse(replyArray[1], out vacH2O))
                            {
                                param.Value.data = vacbar;
                                param.Value.dataValid = true;
                                param.Value.timeStamp = paramsList.timeStamp;
                                numDataPoints++;

                                // see if there are any other params as well, do a bit of a hack here
                                if ((param.Next != null) && (param.Next.Value.param == "RQST:VAC_H2O"))
                                {
                                    param = param.Next;
                                    param.Value.data = vacH2O;
                                    param.Value.dataValid = true;
                                    param.Value.timeStamp = paramsList.timeStamp;
                                    numDataPoints++;
                                }
                            }
                        }
                    }
                    #endregion read vac

                    #region read temp
                    else if (getParamName == "RQST:202")// temp special case
                    {
                        string reply;
                        if (iSerial.Transaction("RQST:205", out reply))
                        {
                            string[] replyArray = reply.Split(new char[] { ' ' });
                            float temp;
                            float tempC;
                            if ((replyArray.GetUpperBound(0) == 1) &&
                                MyFloat.TryParse(replyArray[0], out temp) &&
                                MyFloat.TryParse(replyArray[1], out tempC))
                            {
                                // For 202 the stored value is the second field of the 205 reply.
                                param.Value.data = tempC;
                                param.Value.dataValid = true;
                                param.Value.timeStamp = paramsList.timeStamp;
                                numDataPoints++;
                            }
                        }
                    }
                    #endregion read temp

                    #region general case
                    else
                    {
                        string reply;
                        // The command prompt gets the request first. The serial transaction runs
                        // only when there is no command prompt or the prompt does not handle the
                        // name.
                        if (commandPrompt != null && commandPrompt.ProcessCommand(getParamName, CommandPrompt.Streaming.Serial, out reply) ||  // allow extra params to launch new commands
                            iSerial.Transaction(getParamName, out reply))// transaction is like sendcommand followed by getreply
                        {
                            param.Value.text = reply.TrimEnd();

                            // The entry is reset to NaN and invalid before parsing, so an
                            // unparsable reply leaves it as text only. Parsing goes in this order:
                            // plain float, then "0x" hex, then the integer before '='. For
                            // example, "0x1F" gives 31, "3=On" gives 3, and "abc" stays text.
                            param.Value.data = float.NaN;
                            param.Value.dataValid = false;
                            if (MyFloat.TryParse(param.Value.text, out param.Value.data))
                            {
                                param.Value.dataValid = true;
                            }
                            else
                            {
                                long temp;
                                if (param.Value.text.StartsWith("0x") &&
                                    long.TryParse(param.Value.text.Substring(2), NumberStyles.HexNumber,
                                    CultureInfo.InvariantCulture, out temp))
                                {
                                    param.Value.dataValid = true;
                                    param.Value.data = temp;
                                }
                                else if (param.Value.text.IndexOf("=") >= 0 &&
                                    long.TryParse(param.Value.text.Substring(0, param.Value.text.IndexOf('=')),
                                    out temp))
                                {
                                    //If string contains an '=' ... remove '=text' and convert string to data
                                    param.Value.dataValid = true;
                                    param.Value.data = temp;
                                }

                            }
                            // Text-only replies are still stamped and counted, which lets
                            // WriteDataToDatabase store them as strings.
                            param.Value.timeStamp = paramsList.timeStamp;
                            numDataPoints++;
                        }
                    }
                    #endregion general case
                }

                param = param.Next;
                // Refreshed after every entry, including entries that were not due, so it tracks
                // the loop's progress.
                logThreadTime = DateTime.Now;

                // Refreshed so the stall check at the top of the loop sees the latest serial
                // activity.
                sinceLastQuery = DateTime.Now - iSerial.lastQuery;
                sinceLastReply = DateTime.Now - iSerial.lastReply;
            }
            return numDataPoints != 0;
        }

        public bool ReadKtAll(out string reply)
        {
            return ReadKtAll(out reply, false);
        }

        /// <summary>
        /// Caches the KT,ALL reply for 5 seconds. Inside that window, a call without force returns
        /// the cached ktAll and true with no serial traffic. For example, after a read at t, a call
        /// at t+3 s returns the cache and a call at t+6 s reads again. A failed read returns false
        /// and leaves both the cache and its time unchanged.
        /// </summary>
        public bool ReadKtAll(out string reply, bool force)
        {
            bool rtn = false;
            TimeSpan timeSinceLastCheck = DateTime.Now - ktAllTime;
            if (force || (timeSinceLastCheck.TotalSeconds > 5))
            {
                if (iSerial.GetParam("KT,ALL", out reply))
                {
                    ktAll = reply;
                    rtn = true;
                    ktAllTime = DateTime.Now;
                }
            }
            else
            {
                reply = ktAll;
                rtn = true;
            }

            return rtn;
        }

        /// <summary>
        /// Runs only in period mode with a connected meter, and only once powerMeterPeriod seconds
        /// have passed since the meter's last query. Each Power or WAVE,POW entry the meter updates
        /// is sent to newDataHandler as its own single-parameter NewData.
        /// </summary>
        private void PublishPowerMeterData()
        {
            if (usePowerMeterPeriod)
            {
                if (usePowerMeter)
                {
                    if ((powerMeter != null) && powerMeter.connected)
                    {
                        TimeSpan tmr = DateTime.Now - powerMeter.lastQuery;
                        if (tmr.TotalSeconds >= powerMeterPeriod)
                        {
                            //try and update params
                            LinkedListNode<LogData> param = paramsList.First;
                            while (param != null)
                            {
                                // The meter is read before the handler check, so the entry is
                                // refreshed even when no handler is attached.
                                if (((param.Value.param == "RQST:Power") || (param.Value.param == "RQST:WAVE,POW"))
                                    && UpdatePowerMeterValue(param) && (newDataHandler != null))
                                {
                                    NewData data = new NewData();
                                    LogData logData = new LogData();
                                    data.type = NewData.Type.NewDataOneParam;
                                    data.param = param.Value.param;
                                    logData = param.Value;
                                    // Stamped with the current UTC time minus timeOffset, not with
                                    // the cycle stamp.
                                    logData.timeStamp = DateTime.UtcNow - timeOffset;
                                    data.AddLast(logData);
                                    data.timeStamp = logData.timeStamp;
                                    newDataHandler(data);
                                    data.Clear();
                                }
                                param = param.Next;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the name is one the meter owns (Power, Power2, PositionA, PositionB,
        /// Power_em1, WAVE,POW), even if the reading failed, so PollSerialParams does not also
        /// query the device for it. It returns false for PM,ID, PM:GAIN, unrelated names and the
        /// "Not Used" case, and those fall through to the serial branches.
        /// </summary>
        private bool UpdatePowerMeterValue(LinkedListNode<LogData> param)
        {
            bool rtn = false;
            string tmpPwrMtrChan = powerMeterChannel;
            // In "Both" mode the channel comes from the name: "RQST:PositionB" reads channel B,
            // and "RQST:Power" reads channel A.
            if (powerMeterChannel == "Both")
            {
                if (param.Value.param.EndsWith("B"))
                    tmpPwrMtrChan = "B";
                else
                    tmpPwrMtrChan = "A";
            }
            if( powerMeterChannel != "Both" )
            {
                // In single-channel mode these second-channel entries are marked "Not Used", and
                // the method returns false.
                if ((param.Value.param == "RQST:PositionB") || (param.Value.param == "RQST:Power2")
                    || (param.Value.param == "RQST:Power_em1"))
                {
                    param.Value.text = "Not Used";
                    param.Value.timeStamp = DateTime.UtcNow;
                    param.Value.dataValid = false;
                    return rtn;
                }
            }
            if (param.Value.param == "RQST:Power" || (param.Value.param == "RQST:Power2"))
            {
                rtn = true;
                if (usePowerMeter && (powerMeter != null))
                {
                    // ReadPower writes straight into the entry's data, and its result becomes the
                    // validity flag.
                    param.Value.dataValid = powerMeter.ReadPower(tmpPwrMtrChan, out param.Value.data);
                    if (param.Value.dataValid)
                    {
                        param.Value.timeStamp = paramsList.timeStamp;
                        param.Value.text = "";
                        param.Value.assumedValue = false;

                        // When rewriting is enabled, the reading is also sent back to the device.
                        if (needsDataRewrite)
                            iSerial.SetParam("RQST:Power", param.Value.data, "pwr");
                    }
                    else
                    {  // no power readings
                        param.Value.text = "NoPwr";

                        // reopen the power meter if no power readings occured recently
                        TimeSpan tmrr = DateTime.Now - powerMeter.lastReply;
                        TimeSpan tmro = DateTime.Now - powerMeter.openTime;
                        if ((tmrr.TotalSeconds > 10) && (tmro.TotalSeconds > 10))
                        {
                            ClosePowerMeter();
                            OpenPowerMeter();
                        }
                    }
                }
                else
                {  // no power readings
                    param.Value.text = "NoPwr";
                    param.Value.timeStamp = DateTime.UtcNow;
                    param.Value.dataValid = false;
                }
            }
            else if (param.Value.param == "RQST:PositionA")
            {
                rtn = true;
                bool gotPos = false;
                float A = 0.0f;
                float B = 0.0f;
                if (usePowerMeter && (powerMeter != null))
                {
                    // One position read returns both axes. A goes into this entry and B into the
                    // entry two nodes later, so the list must place PositionB two entries after
                    // PositionA.
                    gotPos = powerMeter.ReadPosition(tmpPwrMtrChan, out A, out B);
                }

                if (gotPos)
                {
                    param.Value.text = "";
                    param.Value.dataValid = true;
                    param.Value.timeStamp = paramsList.timeStamp;
                    param.Value.data = A;
                    param = param.Next.Next;
                    param.Value.text = "";
                    param.Value.dataValid = true;
                    param.Value.timeStamp = paramsList.timeStamp;
                    param.Value.data = B;

                    if (needsDataRewrite)
                    {
                        iSerial.SetParam("RQST:PositionA", A, "pwr");
                        iSerial.SetParam("RQST:PositionB", B, "pwr");
                    }
                }
                else
                {
                    param.Value.text = "NoPwr";
                    param.Value.dataValid = false;
                    param = param.Next.Next;
                    param.Value.text = "NoPwr";
                    param.Value.dataValid = false;
                }
            }
            else if ((param.Value.param == "RQST:PositionB") || (param.Value.param == "RQST:Power_em1"))
            {
                // PositionB and Power_em1 are claimed but left alone; PositionB is filled while
                // PositionA is handled.
                rtn = true;
            }
            else if (param.Value.param == "RQST:WAVE,POW")
            {
                rtn = true;
                // The interval check lives here because PublishPowerMeterData calls this method
                // without one. On cycles when the entry is not due, it returns true and leaves the
                // entry unchanged.
                if (usePowerMeter && (powerMeter != null) && (cycleCounter % param.Value.interval == 0))
                {
                    float temp;
                    bool gotten;
                    gotten = powerMeter.ReadWavelength(out temp);
                    if (gotten)
                    {
                        param.Value.text = "";
                        param.Value.dataValid = true;
                        param.Value.timeStamp = paramsList.timeStamp;
                        param.Value.data = temp;
                    }
                    else
                    {
                        param.Value.text = "NoPwr";// technically not a reading, but this string never displays if a reading is available...
                        param.Value.dataValid = false;
                    }
                }
            }
            else if (param.Value.param == "RQST:PM,ID")
            {
                if (needsDataRewrite && usePowerMeter && (powerMeter != null) && powerMeter.connected)
                {
                    // The cached text holds the last id sent, so the command goes out only when
                    // the meter's id changes. The gain branch below does the same with the head.
                    if (param.Value.text != powerMeter.id)
                    {
                        iSerial.SendCommand("PM:ID " + powerMeter.id + " mst");
                        param.Value.text = powerMeter.id;
                    }
                }
            }
            else if (param.Value.param == "RQST:PM:GAIN")
            {
                if (needsDataRewrite && usePowerMeter && (powerMeter != null) && powerMeter.connected)
                {
                    if (param.Value.text != powerMeter.head)
                    {
                        iSerial.SendCommand("PM:GAIN " + powerMeter.head + " mst");
                        param.Value.text = powerMeter.head;
                    }
                }
            }
            return rtn;
        }

        /// <summary>
        /// Checks the file size only while purging is off or when forced. The method returns true
        /// only when it has just turned purging on.
        /// </summary>
        private bool CheckPurgeNeeded(bool forcePurge)
        {
            bool rtn = false;
            //look at purging old data if desired
            if (!purgeOldData || forcePurge)
            {
                //get file size
                long fileSize = sqlCe.GetFileSize();
                // 4000 × 1024 × 1024 = 4,194,304,000 bytes.
                ulong maxFileSize = 4000UL * 1024 * 1024;
                if (fileSize > (long)maxFileSize)
                {
                    purgeOldData = true;
                    writeAllDataToDatabase = false;// don't write it all again

                    //make sure the purge threshold allows at least some data through
                    if (purgeThreshold.TotalDays > 90)
                        purgeThreshold = new TimeSpan(90, 0, 0, 0);

                    // Records when purging was switched on.
                    this.lastPurgeTime = DateTime.UtcNow;
                    rtn = true;
                }
            }
            return rtn;
        }

        private void WriteDataToDatabase()
        {
            // The database lock is held for the whole pass, including the purge check and every
            // lookup and write.
            lock (this.sqlCe.syncRoot)
            {
                // The system id is read once for the pass; -1 means there is no target, and
                // nothing is written.
                int tmpFileID = this.systemID;
                CheckPurgeNeeded(false);

                #region new method
                if (this.runLogThread && (this.pauseLog == 0) && (tmpFileID != -1))
                {
                    LinkedListNode<LogData> first = this.paramsList.First;
                    //go through parameters and save them according to their settings
                    while (first != null)
                    {
                        // Only entries stamped in this cycle count, so entries the poll skipped or
                        // stopped before are left out. Each entry also needs a non-negative
                        // parameter id, and either a valid number or non-empty text.
                        if ((first.Value.timeStamp == this.paramsList.timeStamp) && //valid timestamp
                            (first.Value.ParamID >= 0) &&// valid param index
                            (first.Value.timeStamp.Year > 2005))// catch some lingering bogus data
                            if (first.Value.dataValid || ((first.Value.text != "") && (first.Value.text != null)))
                            {
                                bool doWriteData = false;
                                bool txtValid = ((first.Value.text != "") && (first.Value.text != null));// saving text but no numbers
                                SqlCeWrapper.LatestData tmpLD2 = this.sqlCe.GetLatestData(tmpFileID, first.Value.ParamID);
                                // The value counts as different when there is no latest record, or
                                // when the number is valid and differs from the stored one.
                                // Text-only entries start as not different and are settled in the
                                // next block.
                                bool differentData = (tmpLD2 == null) || ((tmpLD2.data != first.Value.data) && first.Value.dataValid);

                                //get a string table entry if necessary and save its id
                                int strTableIndex = -1;
                                #region maybe save a string
                                // Text of the form "a, b" with two invariant-culture floats
                                // becomes a number from its first part; "12.5, 3" is stored as
                                // 12.5. Any other text is looked up in the string table and
                                // compared by its id.
                                if (!differentData && txtValid && !first.Value.dataValid)
                                {
                                    if (first.Value.text.Contains(","))
                                    {
                                        string[] tmpTxt = first.Value.text.Split(',');
                                        float floatNum, floatNum2;
                                        if ((tmpTxt.Length == 2) &&
                                            float.TryParse(tmpTxt[0], NumberStyles.Float, CultureInfo.InvariantCulture, out floatNum) &&
                                            float.TryParse(tmpTxt[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out floatNum2))
                                        {

                                            first.Value.dataValid = true;
                                            first.Value.data = floatNum;
                                            txtValid = false;

                                            differentData = ((tmpLD2 == null) || (tmpLD2.data != floatNum));
                                        }
                                    }
                                    if (txtValid)
                                    {
                                        strTableIndex = this.sqlCe.GetStringID(first.Value.text);
                                        differentData = ((tmpLD2 == null) || (tmpLD2.dataTextID != strTableIndex));
                                    }
                                }
                                #endregion

                                //see if data has changed
                                //we use this information to 1) write data if it hasn't been written in the database period
                                //2) if there is a data transition we write that transition, marked at the end of the timestamp of the previous data
                                #region doWriteData:=checkDifferentData
                                if (!differentData && (tmpLD2 != null))
                                {
                                    // Even when the value is the same, a change from no valid
                                    // number to a valid number, or from no text to text, counts as
                                    // a change.
                                    if (((first.Value.dataValid) && !tmpLD2.dataValid) ||
                                        ((!first.Value.dataValid && txtValid) && !tmpLD2.textValid))
                                    {
                                        differentData = true;
                                    }
                                }
                                #endregion

                                TimeSpan sinceLastDbase = paramsList.timeStamp.Subtract(
                                    first.Value.databaseTimeStamp);
                                double sinceLastDbaseD = sinceLastDbase.TotalMilliseconds;
                                double databasePeriodD = 1000 * databasePeriod;
                                // A last-write time later than the cycle stamp makes the entry due
                                // at once. As an example of the period, databasePeriod 60 becomes
                                // 60000 ms.
                                if (first.Value.databaseTimeStamp > paramsList.timeStamp)
                                    sinceLastDbaseD = databasePeriodD;

                                #region data has changed or sufficient time has elapsed, write data to database
                                // Nothing is written before the period has passed. After it,
                                // Normal entries are written every period while
                                // writeAllDataToDatabase is set and otherwise only on change, and
                                // other types only on change.
                                if (sinceLastDbaseD >= databasePeriodD)
                                {
                                    if ((first.Value.paramType == SqlCeWrapper.ParamType.Normal))
                                    {
                                        if (writeAllDataToDatabase)
                                            doWriteData = true;
                                        else if (differentData)
                                            doWriteData = true;
                                    }
                                    else if (differentData)
                                        doWriteData = true;
                                }

                                // Before a new value is written, a previous value seen more than
                                // once is written again at its last-seen time, so the stored run
                                // ends at the right moment. This applies to Normal entries only.
                                if (doWriteData)
                                {
                                    // write transition data
                                    if ((tmpLD2 != null) && (tmpLD2.count > 1)
                                        && (first.Value.paramType == SqlCeWrapper.ParamType.Normal))
                                    {

                                        this.sqlCe.WriteData(tmpFileID, tmpLD2.paramID, tmpLD2.lastTimeStamp,
                                            tmpLD2.data, tmpLD2.dataValid, tmpLD2.dataTextID, tmpLD2.textValid);

                                    }
                                    // Finite valid numbers are stored as numbers, and anything
                                    // else is stored as its text.
                                    if (first.Value.dataValid && !float.IsNaN(first.Value.data) && !Single.IsInfinity(first.Value.data))
                                        this.sqlCe.WriteData(tmpFileID, first.Value.ParamID,
                                            this.paramsList.timeStamp, first.Value.data);
                                    else
                                        this.sqlCe.WriteData(tmpFileID, first.Value.ParamID,
                                            this.paramsList.timeStamp, first.Value.text);
                                    first.Value.databaseTimeStamp = this.paramsList.timeStamp;
                                }
                                else if (tmpLD2 != null)
                                {
                                    // With no write, the latest record is updated in memory. An
                                    // unchanged value extends the run's end time and count, and a
                                    // changed value starts a new run with count 1. Either way the
                                    // record is marked dirty.
                                    if (!differentData)
                                    {
                                        tmpLD2.lastTimeStamp = first.Value.timeStamp;
                                        tmpLD2.count++;
                                    }
                                    else
                                    {
                                        tmpLD2.firstTimeStamp = first.Value.timeStamp;
                                        tmpLD2.lastTimeStamp = first.Value.timeStamp;
                                        tmpLD2.data = first.Value.data;
                                        tmpLD2.dataValid = first.Value.dataValid;
                                        tmpLD2.dataTextID = strTableIndex;
                                        tmpLD2.textValid = txtValid;
                                        tmpLD2.count = 1;
                                    }
                                    tmpLD2.dirty = true;

                                }

                                #endregion
                            }

                        first = first.Next;
                    }
                }
                #endregion
            }
        }
    }
}
