/*
 * Connects a text command stream (often a telnet session) to a DataLogger and the GUI form that
 * hosts it. ProcessCommand first rewrites data queries into a SELECT form, then its switch handles
 * local keywords: logging settings saved to the registry, window control moved onto the form's UI
 * thread, optical power meter calls, database listings and a raw byte pass-through mode. Any
 * command the switch does not handle goes to the base prompt, and if the base does not handle it
 * either, it goes to the logger's device transaction. Open subscribes to the logger's connection
 * and new-data events, and OnNewData then pushes either XML snapshots or name=value change
 * notifications down the same stream. State shared across calls is this session's pause count, the
 * last XML write time and the last values sent per parameter.
 */
using System;
using System.Collections.Generic;

namespace BaseGui 
{
    using System.Text;
    using System.IO;
    using System.Net.Sockets;
    using System.Windows.Forms;
    using System.Threading;
    using System.Security.Permissions;
    using System.Xml;
    using CommsLibrary;
    using DraveLia;
    using System.Data.SqlServerCe;

    /// <summary>
    /// Drives one DataLogger from one prompt session; the parent form may be null, and each window
    /// command checks for that before touching it.
    /// </summary>
    public class DataLoggerCommandPrompt : CommandPrompt
    {
        /// <summary>
        /// Shared with derived classes; the commands below read and change the logger's public
        /// fields directly rather than going through its methods.
        /// </summary>
        protected DataLogger dataLogger;
        /// <summary>
        /// May be null. The window commands check it for null and disposal, and the
        /// HIDEINSTEADOFCLOSEGUI paths cast it to BaseGuiForm.
        /// </summary>
        protected Form parentForm;
        /// <summary>
        /// Becomes true once the prompt text has been taken from the serial interface. Nothing in
        /// this class sets it back to false, so the prompt is announced at most once.
        /// </summary>
        private bool protocolConnected = false;
        /// <summary>
        /// When true, OnNewData sends incremental XML snapshots instead of decolumated
        /// notifications. LOGWRITEXML sets it, and OnNewData clears it once the listen thread has
        /// stopped.
        /// </summary>
        private bool writeXmlLog = false;
        /// <summary>
        /// Counts only the pauses this session added to dataLogger.pauseLog, so that OnClose can
        /// take back its own share. For example, if two sessions each send PAUSELOG true, the
        /// logger holds 2 and this field holds 1.
        /// </summary>
        private int pauseLog = 0;
        /// <summary>
        /// Kept in a field so that the same delegate instance can be removed again, both in Open
        /// and in OnNewData.
        /// </summary>
        private DataLogger.NewDataDelegate newDataDelegate;
        /// <summary>
        /// Starts far in the past, so the first incremental snapshot includes every parameter that
        /// has a real timestamp.
        /// </summary>
        private DateTime lastXmlWriteTime = new DateTime(1900, 1, 1);
        /// <summary>
        /// Holds the last value sent for each of the four parameters that DecolumateOutput watches.
        /// An entry is added the first time a name is seen and is never removed.
        /// </summary>
        private Dictionary<string, LastValue> lastParamData = 
            new Dictionary<string, LastValue>();
        /// <summary>Puts the prompt and the "^" marker on a new line.</summary>
        private const string delimiter = "\r\n";
        /// <summary>Ends an XML dataset: ";" when lines end in semicolons, else a new line.</summary>
        private string semicolonEnd { get { return semicolonLineEnd ? ";" : delimiter; } }
        /// <summary>Between name and value in a decolumated notification, as the device's own NAME=value.</summary>
        private const string decolumateDelimiter = "=";
        /// <summary>Quote a device puts before a text value; not part of the value.</summary>
        private static readonly char[] startMarker = { '"' };

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="logger">Pointer to the DataLogger to be controlled by the 
        /// command prompt.</param>
        /// 
        public DataLoggerCommandPrompt(DataLogger logger, Form parent)
        {
            dataLogger = logger;
            parentForm = parent;
            // If the logger is already connected, the prompt is set here; OnConnect then finds
            // protocolConnected true and does not print the prompt a second time.
            if (dataLogger.iSerial.connected) 
            { 
                promptText = dataLogger.iSerial.promptText + "^";
                protocolConnected = true;
            }
        }

        /// <summary>
        /// The handlers need the stream, which the base class only has from Open on (in the
        /// constructor it is always null), so they are registered here; removing first keeps a
        /// reopen from registering twice.
        /// </summary>
        public override void Open(Stream stream)
        {
            closeEvent -= OnClose;
            closeEvent += new CloseDelegate(OnClose);
            base.Open(stream);
            // The logger events are only subscribed when the base class actually opened a stream,
            // so a failed open never receives data pushes.
            if (this.stream != null)
            {
                dataLogger.connectionEvent -= OnConnect;
                dataLogger.connectionEvent += new DataLogger.ConnectionDelegate(OnConnect);
                // The delegate is created once per prompt. Removing it before adding it means a
                // reopen leaves exactly one subscription.
                if (newDataDelegate == null)
                    newDataDelegate = new DataLogger.NewDataDelegate(OnNewData);
                dataLogger.newDataEvent -= newDataDelegate;
                dataLogger.newDataEvent += newDataDelegate;
            }
        }

        /// <summary>
        /// Handles the logger's connection event. A disconnect changes nothing, and the prompt text
        /// is refreshed on every connect. A new prompt line is written only on the first connect,
        /// and only when prompting is on.
        /// </summary>
        private void OnConnect(bool connected, string productDescription, int systemID)
        {
            if (connected) 
            { 
                promptText = dataLogger.iSerial.promptText + "^";
                if (!protocolConnected)
                {
                    if (prompt)
                    {
                        Output(delimiter + promptText);
                    }
                    protocolConnected = true;
                }
            }
        }

        /// <summary>
        /// Runs on the base close event and hands back the pauses this session added, so logging
        /// resumes unless another session still holds a pause. The check keeps the logger's count
        /// from going negative: with 2 here and 3 on the logger, the logger drops to 1 and this
        /// field to 0. If the logger already holds fewer than this session added, neither count
        /// changes.
        /// </summary>
        private void OnClose(CommandPrompt cmdPrompt)
        {
            int lastPauseLog = pauseLog;
            if (lastPauseLog > 0 && dataLogger.pauseLog >= pauseLog)
            {
                dataLogger.pauseLog -= pauseLog;
                pauseLog = 0;
            }
        }

        /// <summary>
        /// Executes any commands in the command line that end in ";", as well as any "SELECT" or EXEC"
        /// commands.  Called internally each time a ";" or "SELECT" or "EXEC" is entered.  This method can be "overridden" by a 
        /// derived class to provide specialized behavior.
		/// Returning false from this routing results in "Unknown command" being sent.
        /// </summary>
        /// <param name="command">The complete command string.</param>
        /// <param name="tokens">Separated into tokens delimited by spaces.</param>
        /// <param name="reply">The reply to the command, which is sent back to the sender.  If 
        /// this output string is null (the default), a simple "OK" response will be issued.  Note:
        /// if this method returns true, you must add "OK!" or Output("OK") as last line.</param>
        /// <returns>True if the command was successfully processed. If it returns false, 
        /// UnknownCommand() is called.</returns>
        /// 
        protected override bool ProcessCommand(string command, string[] tokens, Streaming streaming, out string reply)
        {
            // Each handled case leaves this true; only the forwarding path below can set it to
            // false.
            bool done = true;
            bool isLocalCommand = true;
            reply = "";
            // For a data query, each token moves one place to the right, the first token loses its
            // leading character, and "SELECT" takes slot 0. Two tokens therefore become three, and
            // the switch goes to the SELECT case.
            if (dataLogger.sqlCe.IsDataQuery(command, tokens))
            {
                string[] newTokens = (string[])tokens.Clone();
                int lastIndex = tokens.GetUpperBound(0);
                tokens = new string[lastIndex + 2];
                tokens[0] = "SELECT";
                tokens[1] = newTokens[0].Substring(1);
                for (int i = 2; i <= lastIndex + 1; i++)
                {
                    tokens[i] = newTokens[i - 1];
                }
                // The command text is rewritten too, but the switch still matches tokens[0]. The
                // rewritten text is only used again if it contains WHERE.
                command = "EXEC " + command.Substring(1);
            }
            // From here on, true means the switch did not handle the command; the default branch
            // and a few argument-count checks set it back to true so the command is forwarded.
            isLocalCommand = false;
            switch(tokens[0])
            {
                case "SELECT":
                    // When WHERE appears after the first character, the tokens are rebuilt from
                    // the whole upper-cased command, split on spaces and '='. For example, "A=5"
                    // gives "A","5", while "A = 5" gives "A","","","5" because of the empty
                    // pieces.
                    if (command.ToUpper().IndexOf("WHERE") > 0)
                    {
                        char[] delim = { ' ', '=' };
                        tokens = command.ToUpper().Split(delim);
                    }
                    // The purge is held off while the query runs and released afterwards.
                    dataLogger.pausePurge++;
                    // The stream is passed in, so DataQuery can write rows out directly as well as
                    // filling reply.
                    dataLogger.sqlCe.DataQuery(tokens, dataLogger.systemID, out reply, stream);
                    dataLogger.pausePurge--;
                    break;
                case "EXEC":
                    reply = "Not Implemented Yet";
                    break;
                case "QUIT":
                    // HideInsteadOfCloseCommand sets the flag only for "on", so "false" clears it.
                    // This has to happen first, so that the following Close really closes the
                    // form.
                    HideInsteadOfCloseCommand("false");
                    ShutdownCommand();
                    break;
                case "LOCATE":
                    if (dataLogger.iSerial.connected)
                    {
                        reply = dataLogger.productDescription;
                    }
                    else
                    {
                        reply = "Not connected";
                    }
                    break;
                case "ASKALL":
                    // Writes a full snapshot straight to the stream, including descriptions and
                    // every Normal parameter whatever its timestamp. The reply stays empty.
                    GetLastValues(dataLogger.paramsList, true);
                    break;
                case "LOGPERIOD":
                    int periodTemp;
                    // The period must be a non-negative integer. Whether the EP or non-EP field is
                    // set depends on UsingEP, and the new value is stored in the registry so it
                    // persists. In the EP case, the whole command line is also sent to the device.
                    if (tokens.GetUpperBound(0) > 0)
                    {
                        if (int.TryParse(tokens[1], out periodTemp) && periodTemp >= 0)
                        {
                            if (dataLogger.UsingEP())
                            {
                                dataLogger.periodEP = periodTemp;
                                Microsoft.Win32.Registry.SetValue(DataLogger.guiRegKey,
                                    "periodEP", dataLogger.periodEP);
                                // Also send command into EP
                                dataLogger.iSerial.SendCommand(command);
                            }
                            else
                            {
                                dataLogger.periodNonEP = periodTemp;
                                Microsoft.Win32.Registry.SetValue(DataLogger.guiRegKey,
                                    "periodNonEP", dataLogger.periodNonEP);
                            }
                        }
                        else
                        {
                            reply = "Invalid";
                            break;
                        }
                    }
                    else
                    {
                        reply = "Invalid";
                        break;
                    }
                    break;
                case "LOGPERIOD?":
                    if (dataLogger.UsingEP())
                    {
                        reply = dataLogger.periodEP.ToString();
                    }
                    else
                    {
                        reply = dataLogger.periodNonEP.ToString();
                    }
                    break;
                // Same checks as LOGPERIOD, but it sets databasePeriod, which is stored under the
                // registry value name "databaseTime".
                case "REMOTELOGPERIOD":
                    if (tokens.GetUpperBound(0) > 0)
                    {
                        if (int.TryParse(tokens[1], out periodTemp) && periodTemp >= 0)
                        {
                            dataLogger.databasePeriod = periodTemp;
                            Microsoft.Win32.Registry.SetValue(DataLogger.guiRegKey,
                                "databaseTime", dataLogger.databasePeriod);
                        }
                        else
                        {
                            reply = "Invalid";
                            break;
                        }
                    }
                    else
                    {
                        reply = "Invalid";
                        break;
                    }
                    break;
                case "REMOTELOGPERIOD?":
                    reply = dataLogger.databasePeriod.ToString();
                    break;
                case "PAUSELOG":
                    if (tokens.GetUpperBound(0) > 0)
                    {
                        // Only the exact lowercase words "true" and "false" are accepted. Each
                        // "true" raises both counters by one. "false" lowers both, but only while
                        // the logger's count is above zero; otherwise the reply is "Invalid".
                        if (tokens[1] == "true")
                        {
                            dataLogger.pauseLog++;   // Keep the DataLogger from writing to the .DataLog file
                            pauseLog++;                    // So it can be resumed later
                        }
                        else if (tokens[1] == "false" && dataLogger.pauseLog > 0)
                        {
                            dataLogger.pauseLog--;
                            pauseLog--;
                        }
                        else
                        {
                            reply = "Invalid";
                            break;
                        }
                    }
                    else
                    {
                        reply = "Invalid";
                        break;
                    }
                    break;
                case "PAUSELOG?":
                    reply = dataLogger.pauseLog.ToString();
                    break;
                case "PURGETIME":
                    int purgeDays;
                    if (tokens.GetUpperBound(0) > 0)
                    {
                        // A positive day count turns purging on with that threshold; for example,
                        // 30 gives a 30-day TimeSpan and registry values purgeOldData=1 and
                        // purgeTimeout=30. Zero or a negative number turns purging off, and a
                        // non-number gives "Invalid".
                        if (int.TryParse(tokens[1], out purgeDays))
                        {
                            if (purgeDays > 0)
                            {
                                dataLogger.purgeOldData = true;
                                dataLogger.purgeThreshold = new TimeSpan(purgeDays, 0, 0, 0);
                                Microsoft.Win32.Registry.SetValue(DataLogger.guiRegKey, "purgeOldData", 1);
                                Microsoft.Win32.Registry.SetValue(DataLogger.guiRegKey,
                                    "purgeTimeout", purgeDays);
                            }
                            else
                            {
                                dataLogger.purgeOldData = false;
                                Microsoft.Win32.Registry.SetValue(DataLogger.guiRegKey, "purgeOldData", 0);
                            }
                        }
                        else
                        {
                            reply = "Invalid";
                            break;
                        }
                    }
                    else
                    {
                        reply = "Invalid";
                        break;
                    }
                    break;
                case "PURGETIME?":
                    // Reports the threshold in whole days while purging is on, and "false"
                    // otherwise.
                    if (dataLogger.purgeOldData)
                    {
                        reply = dataLogger.purgeThreshold.Days.ToString();
                    }
                    else
                    {
                        reply = "false";
                    }
                    break;
                case "LOGWRITEXML":
                    if (tokens.GetUpperBound(0) > 0)
                    {
                        // Only the exact words "true" and "false" are accepted. Asking for the
                        // state already in force changes nothing and leaves the reply empty.
                        if (tokens[1] == "true")
                        {
                            if (writeXmlLog)
                            {
                                break;
                            }
                            else
                            {
                                writeXmlLog = true;
                            }
                        }
                        else if (tokens[1] == "false")
                        {
                            if (!writeXmlLog)
                            {
                                break;
                            }
                            else
                            {
                                writeXmlLog = false;
                            }
                        }
                        else
                        {
                            reply = "Invalid";
                            break;
                        }
                    }
                    else
                    {
                        reply = "Invalid";
                        break;
                    }
                    break;
                case "LOGWRITEXML?":
                    if (writeXmlLog)
                    {
                        reply = "true";
                    }
                    else
                    {
                        reply = "false";
                    }
                    break;
                case "REPAIRNEEDED?":
                    // Reads a static flag on SqlCeWrapper, so the answer does not depend on this
                    // logger.
                    if (SqlCeWrapper.repairNeeded)
                    {
                        reply = "true";
                    }
                    else
                    {
                        reply = "false";
                    }
                    break;
                case "VERSION":
                    // A bare VERSION is answered here; with arguments, it is forwarded to the
                    // device. The reply is the device version and a tab (only when connected),
                    // then "PC" or "DT" and a tab depending on productID, then this assembly's
                    // major.minor with the minor padded to two digits, so version 3.7 gives
                    // "3.07".
                    if (tokens.Length == 1)
                    {
                        string dataLoggerVersion = "";
                        if (dataLogger.iSerial.connected)
                        {
                            dataLogger.iSerial.GetParam("VERSION", out dataLoggerVersion);
                            dataLoggerVersion += "\t";
                        }
                        Version guiVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                        if (dataLogger.productID == SqlCeWrapper.Products.Daytona355)
                        {
                            dataLoggerVersion += "PC\t";
                        }
                        else
                        {
                            dataLoggerVersion += "DT\t";
                        }
                        reply = dataLoggerVersion + guiVersion.Major.ToString() + "." + guiVersion.Minor.ToString("00");
                    }
                    else
                    {
                        isLocalCommand = true;
                    }
                    break;
                case "BUILDDATE":
                    // The Build number counts days after the base date and Revision counts
                    // two-second steps. For example, Build 100 and Revision 21600 give 100 days
                    // after the base plus 43200 seconds (12 hours). Only the date part is
                    // returned.
                    Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                    DateTime baseTime = new DateTime(2000, 1, 1);
                    baseTime = baseTime.AddDays((double)version.Build);
                    DateTime buildTime = baseTime.AddSeconds(version.Revision * 2);
                    reply = buildTime.ToShortDateString();
                    break;
                case "SHOWGUI":
                    ShowCommand();
                    break;
                case "HIDEGUI":
                    HideCommand();
                    break;
                case "HIDECOMMANDPROMPTWINDOW":
                    // Changes nothing. It replies true only when a form exists, is not minimized
                    // and is visible.
                    if (parentForm != null &&
                        parentForm.WindowState != FormWindowState.Minimized &&
                         parentForm.Visible == true)
                    {
                        reply = "true";
                    }
                    else
                    {
                        reply = "false";
                    }
                    break;
                case "MINIMIZEGUI":
                    MinimizeCommand();
                    break;
                case "RESTOREGUI":
                    RestoreCommand();
                    break;
                case "TOPMOSTGUI":
                    if (tokens.GetUpperBound(0) > 0)
                    {
                        // Only the exact token "true" makes the form topmost; any other token
                        // clears it. Both choices are saved to the registry.
                        TopMostCommand(tokens[1]);
                    }
                    else
                    {
                        reply = "Invalid";
                    }
                    break;
                case "TOPMOSTGUI?":
                    // With no form, the reply stays empty.
                    if (parentForm == null)
                    {
                        break;
                    }
                    if (parentForm.TopMost)
                    {
                        reply = "true";
                    }
                    else
                    {
                        reply = "false";
                    }
                    break;
                case "CONTROLBOXGUI":
                    if (tokens.GetUpperBound(0) > 0)
                    {
                        // Only "on" shows the control box; any other token hides it.
                        ControlBoxCommand(tokens[1]);
                    }
                    else
                    {
                        reply = "Invalid";
                    }
                    break;
                case "CONTROLBOXGUI?":
                    if (parentForm == null)
                    {
                        break;
                    }
                    if (parentForm.ControlBox == true)
                    {
                        reply = "true";
                    }
                    else
                    {
                        reply = "false";
                    }
                    break;
                case "HIDEINSTEADOFCLOSEGUI":
                    if (tokens.GetUpperBound(0) > 0)
                    {
                        HideInsteadOfCloseCommand(tokens[1]);
                    }
                    else
                    {
                        reply = "Invalid";
                    }
                    break;
                case "HIDEINSTEADOFCLOSEGUI?":
                    if (parentForm == null)
                    {
                        break;
                    }
                    // The cast throws InvalidCastException if the parent form is not a
                    // BaseGuiForm.
                    if (((BaseGuiForm)parentForm).HideInsteadOfClose)
                    {
                        reply = "true";
                    }
                    else
                    {
                        reply = "false";
                    }
                    break;
                case "TIMEDATAREQUEST":
                    // Replies with "value;timestamp" for one named parameter; see
                    // TimedDataCommand.
                    TimedDataCommand(command, tokens, out reply);
                    break;
                case "TIMEOUTSTATECOMMAND":
                    // Needs the argument "true". This thread blocks inside TimeOutStateCommand
                    // until the byte bridge ends.
                    if (tokens.GetUpperBound(0) > 0 && tokens[1] == "true")
                    {
                        TimeOutStateCommand();
                    }
                    else
                    {
                        reply = "Invalid";
                    }
                    break;
                case "ACCESSLOGDATA":
                    AccessLogDataCommand(command, tokens, out reply);
                    break;
                case "UPTIME":
                    // Replies with whatever connectTime's ToString produces.
                    reply = dataLogger.connectTime.ToString();
                    break;
                case "SERIALERRORRATE?":
                    // Assumes the logger's serial port is a SerialCom; the cast throws otherwise.
                    reply = ((SerialCom)dataLogger.serialPort).ErrorRate();
                    break;
                case "TC51":                     // parameter get
                    // The case label is always "TC51", so the name looked up is always "C51". The
                    // reply is the number when the value is valid and the text otherwise, and it
                    // stays empty if no parameter has that name. The inner break only leaves the
                    // while loop, and the break after it leaves the switch.
                    if (tokens.Length == 1)      // Getting
                    {
                        string paramToFind = tokens[0].Substring(1);
                        LinkedListNode<LogData> currentParam = dataLogger.paramsList.First;
                        while (currentParam != null)
                        {
                            if (currentParam.Value.param == paramToFind)
                            {
                                if (currentParam.Value.dataValid == true)
                                {
                                    reply = currentParam.Value.data.ToString();
                                }
                                else
                                {
                                    reply = currentParam.Value.text;
                                }
                                break;
                            }
                            else
                            {
                                currentParam = currentParam.Next;
                            }
                        }
                        break;
                    }
                    else
                    {
                        isLocalCommand = true;
                    }
                    break;
                case "GETOPM":
                    // Replies with the meter's wavelength to two decimals, for example "1310.00",
                    // but only when the meter exists and is connected.
                    if (tokens.Length == 1)
                    {
                        if (dataLogger.powerMeter != null && dataLogger.powerMeter.connected)
                        {
                            float wavelength;
                            if (dataLogger.powerMeter.ReadWavelength(out wavelength))
                            {
                                reply = wavelength.ToString("0.00");
                            }
                            else
                            {
                                reply = "Error reading OPM";
                            }
                        }
                        else
                        {
                            reply = "Optical Power Meter not connected";
                        }
                    }
                    else
                    {
                        isLocalCommand = true;
                    }
                    break;
                case "SETWAVELENGTH":
                    // Needs exactly one argument that parses as a float. On success the reply
                    // stays empty.
                    if (tokens.Length == 2)
                    {
                        float wavelengthTemp;
                        if (float.TryParse(tokens[1], out wavelengthTemp))
                        {
                            if (dataLogger.powerMeter != null && dataLogger.powerMeter.connected)
                            {
                                if (dataLogger.powerMeter.SetWavelength(wavelengthTemp))
                                {
                                    break;
                                }
                                else
                                {
                                    reply = "Error setting OPM wavelength";
                                }
                            }
                            else
                            {
                                reply = "Optical Power Meter not connected";
                            }
                        }
                        else
                        {
                            reply = "Invalid wavelength";
                        }
                    }
                    else
                    {
                        reply = "No wavelength specified";
                    }
                    break;
                case "ZEROOPM":
                    if (dataLogger.powerMeter != null && dataLogger.powerMeter.connected)
                    {
                        string readBack;
                        dataLogger.powerMeter.Zero(out readBack);
                        reply = readBack;
                    }
                    else
                    {
                        reply = "Optical Power Meter not connected";
                    }
                    break;
                case "GAINCOMPENSATION":
                    if (tokens.Length == 2)
                    {
                        // The argument is upper-cased first, so "on", "True" and "OFF" are all
                        // accepted. ON and TRUE enable compensation, and OFF and FALSE disable it.
                        tokens[1] = tokens[1].ToUpper();
                        if (tokens[1] == "ON" || tokens[1] == "OFF" || tokens[1] == "TRUE" || tokens[1] == "FALSE")
                        {
                            bool gainCompEnabled = tokens[1] == "ON" || tokens[1] == "TRUE";
                            if (dataLogger.powerMeter != null && dataLogger.powerMeter.connected)
                            {
                                if (dataLogger.powerMeter.SetGainCompensation(gainCompEnabled))
                                {
                                    break;
                                }
                                else
                                {
                                    reply = "Error setting optical gain compensation";
                                }
                            }
                            else
                            {
                                reply = "Optical Power Meter not connected";
                            }
                        }
                        else
                        {
                            reply = "Invalid wavelength";
                        }
                    }
                    else
                    {
                        reply = "No wavelength specified";
                    }
                    break;
                case "GAINCOMPENSATION?":
                    if (dataLogger.powerMeter != null && dataLogger.powerMeter.connected)
                    {
                        bool gainEnabled;
                        if (dataLogger.powerMeter.ReadGainCompensation(out gainEnabled))
                        {
                            if (gainEnabled)
                            {
                                reply = "true";
                            }
                            else
                            {
                                reply = "false";
                            }
                        }
                        else
                        {
                            reply = "Error reading optical gain compensation";
                        }
                    }
                    else
                    {
                        reply = "Optical Power Meter not connected";
                    }
                    break;
                case "GAINCOMPENSATION=":
                    // Sets the meter's gain factor from a float argument. On success the reply
                    // stays empty.
                    if (tokens.Length == 2)
                    {
                        float gainFactorTemp;
                        if (float.TryParse(tokens[1], out gainFactorTemp))
                        {
                            if (dataLogger.powerMeter != null && dataLogger.powerMeter.connected)
                            {
                                if (dataLogger.powerMeter.SetGainFactor(gainFactorTemp))
                                {
                                    break;
                                }
                                else
                                {
                                    reply = "Error setting optical gain factor";
                                }
                            }
                            else
                            {
                                reply = "Optical Power Meter not connected";
                            }
                        }
                        else
                        {
                            reply = "Invalid wavelength";
                        }
                    }
                    else
                    {
                        reply = "No wavelength specified";
                    }
                    break;
                case "GAINCOMPENSATION=?":
                    if (dataLogger.powerMeter != null && dataLogger.powerMeter.connected)
                    {
                        float gainFactor;
                        if (dataLogger.powerMeter.ReadGainFactor(out gainFactor))
                        {
                            // The factor is reported to three decimals, for example 1.25 gives
                            // "1.250".
                            reply = gainFactor.ToString("0.000");
                        }
                        else
                        {
                            reply = "Error reading optical gain compensation";
                        }
                    }
                    else
                    {
                        reply = "Optical Power Meter not connected";
                    }
                    break;

                default:
                    // Anything not listed above falls through to the base prompt or the device.
                    isLocalCommand = true;
                    break;
            }
            if (isLocalCommand)
            {
                string unSemicolonedCommand = command;
                // Both print commands have six characters removed starting at their first 'L'.
                // "PRINTDECOLUMNATED" has its first L at index 9, so "PRINTDECOED" is what goes to
                // the device. A bare "PRINTXMLLOG" has its L at index 7, and 7+6 is more than its
                // 11 characters, so the result is empty: the command ends as done and nothing is
                // sent.
                if (command.ToUpper().StartsWith("PRINTXMLLOG") || command.ToUpper().StartsWith("PRINTDECOLUMNATED"))
                {
                    int lIndex = command.ToUpper().IndexOf('L');
                    unSemicolonedCommand = lIndex + 6 <= command.Length ? command.Remove(lIndex, 6) : "";
                    if (unSemicolonedCommand == "")
                    {
                        done = true;
                    }
                    else
                    {
                        done = false;
                    }
                }
                else
                {
                    // False here means the base prompt did not recognise the command either, so it
                    // is passed to the device below.
                    done = base.ProcessCommand(command, tokens, streaming, out reply);
                }
                if (!done)
                {
                    if (!dataLogger.iSerial.connected)
                    {
                        // Done stays false, so the command counts as not processed even though a
                        // reply text is set.
                        reply = "Data Logger not connected";
                    }
                    else if (streaming == Streaming.Parallel)
                    {
                        // In Parallel mode the reply is written to the stream during the
                        // transaction. A "^" marker comes first when echoing and the line did not
                        // end in a semicolon.
                        if (echo && !semicolonLineEnd)
                        {
                            Output(delimiter + "^");
                        }
                        // Done now takes the device transaction's result.
                        done = dataLogger.Transaction(unSemicolonedCommand, stream, out reply);
                    }
                    else
                    {
                        // In other streaming modes, the device's reply is collected into reply and
                        // returned to the caller.
                        done = dataLogger.Transaction(unSemicolonedCommand, out reply);
                    }
                }
            }
            // Covers a device that connects after construction without a connection event having
            // arrived first. Unlike the constructor and OnConnect, this prompt text puts a line
            // break before the "^".
            if (!protocolConnected)
            {
                if (dataLogger.iSerial.connected)
                {
                    promptText = dataLogger.iSerial.promptText + delimiter + "^";
                    protocolConnected = true;
                }
            }
            return done;
        }

        /// <summary>
        /// Runs when the logger raises its new-data event. While the listen thread runs, XML mode
        /// takes priority, and decolumated notifications are sent only when checksums are set to
        /// something other than the default. Once the thread has stopped, the handler unsubscribes
        /// itself and clears XML mode, so a dead session stops receiving data until Open subscribes
        /// it again.
        /// </summary>
        public void OnNewData(LogDataList paramsList)
        {
            if (listenThreadRunning)
            {
                if (writeXmlLog)
                {
                    GetLastValues(paramsList, false);
                }
                else if (UseChecksums != default(CheckSum))
                {
                    DecolumateOutput(paramsList);
                }
            }
            else
            {
                writeXmlLog = false;
                dataLogger.newDataEvent -= newDataDelegate;
            }
        }

        /// <summary>
        /// Builds one XML Dataset holding a logtime and a data element per chosen parameter, and
        /// writes it to the stream in one Output call. With getAllData it includes every Normal
        /// parameter plus its description; otherwise it includes only those stamped after the
        /// previous write.
        /// </summary>
        private void GetLastValues(LogDataList paramsList, bool getAllData)
        {
            if (paramsList != null)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>");
                XmlWriterSettings writerSettings = new XmlWriterSettings();
                // An XmlWriter writing into a StringBuilder would declare utf-16, so its own
                // declaration is turned off and the fixed utf-8 declaration above is used instead.
                writerSettings.OmitXmlDeclaration = true;
                XmlWriter xmlWriter = XmlWriter.Create(sb, writerSettings);
                xmlWriter.WriteStartDocument();
                xmlWriter.WriteStartElement("Dataset");
                // Write the logtime
                xmlWriter.WriteElementString("logtime",
                    (paramsList.timeStamp.Ticks / TimeSpan.TicksPerSecond).ToString("D10"));
                foreach (LogData logData in paramsList)
                {
                    if (logData.paramType == SqlCeWrapper.ParamType.Normal)
                    {
                        // In incremental mode, a parameter is included only if its timestamp is
                        // later than the previous snapshot's write time.
                        if (getAllData || logData.timeStamp > lastXmlWriteTime)
                        {
                            xmlWriter.WriteStartElement("data");
                            xmlWriter.WriteElementString("tag", logData.param);
                            if (getAllData)
                            {
                                xmlWriter.WriteElementString("description", logData.description);
                            }
                            if (logData.dataValid)
                            {
                                // The float's bits are reinterpreted as an unsigned integer rather
                                // than converted, so 1.0f is sent as "1065353216" and 0.0f as
                                // "0000000000".
                                uint dataValue = BitConverter.ToUInt32(BitConverter.GetBytes(logData.data), 0);
                                xmlWriter.WriteElementString("value", dataValue.ToString("D10"));
                            }
                            else
                            {
                                // TrimStart removes every leading quote character, not just one.
                                xmlWriter.WriteElementString("value", logData.text.TrimStart(startMarker));
                            }
                            xmlWriter.WriteEndElement();
                        }
                    }
                }
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndDocument();
                // Closing the writer flushes the remaining XML into sb before the terminator is
                // added.
                xmlWriter.Close();
                // This uses UTC, like the parameter timestamps. Parameters stamped before it are skipped in
                // the next incremental snapshot.
                lastXmlWriteTime = DateTime.UtcNow;
                sb.Append(semicolonEnd);
                Output(sb.ToString());
            }
            else
            {
                Output("No last value");
            }
        }

        /// <summary>
        /// Sends "name=value" notifications for four fixed parameters, and only when a value
        /// differs from the last one sent. It does nothing when checksums are at their default,
        /// while the logger is fetching its latest data, or when the list is null.
        /// </summary>
        private void DecolumateOutput(LogDataList paramsList)
        {
            if (UseChecksums == default(CheckSum))
            {
                return;
            }
            if (dataLogger.gettingLatestData ||
                paramsList == null)
            {
                return;
            }
            foreach(LogData logData in paramsList)
            {
                if (logData.param == "SrcPos" ||
                    logData.param == "Temp" ||
                    logData.param == "ApcCur" ||
                    logData.param == "PeltCur")
                {
                    bool outputData = false;
                    if (lastParamData.ContainsKey(logData.param))
                    {
                        // LastValue is a class, so changing lpd updates the dictionary entry in
                        // place.
                        LastValue lpd = lastParamData[logData.param];
                        // A valid number counts as new if the stored value was invalid or held a
                        // different number. An invalid value counts as new only if it has non-null
                        // text that differs from the stored text. For example, with Temp stored as
                        // 25.0, another 25.0 sends nothing, while 25.5 sends "Temp=25.5" and
                        // stores 25.5.
                        if ((logData.dataValid && (
                            lpd.dataValid == false ||
                            lpd.dataValue != logData.data)) ||
                            (logData.dataValid == false && logData.text != null && lpd.textValue != logData.text))
                        {
                            outputData = true;
                            lpd.dataValid = logData.dataValid;
                            lpd.dataValue = logData.data;
                            lpd.textValue = logData.text;
                        }
                    }
                    else
                    {
                        LastValue lpd = new LastValue();
                        lpd.dataValid = logData.dataValid;
                        lpd.dataValue = logData.data;
                        lpd.textValue = logData.text;
                        lastParamData.Add(logData.param, lpd);
                        outputData = true;
                    }
                    if (outputData)
                    {
                        string strToOutput = logData.param + decolumateDelimiter;
                        if (logData.dataValid)
                        {
                            // Uses the float's default ToString, so the format follows the current
                            // culture.
                            strToOutput += logData.data.ToString();
                        }
                        else
                        {
                            strToOutput += logData.text;
                        }
                        SendNotification(strToOutput);
                    }
                }
            }
        }

        /// <summary>
        /// Appends a CRLF. If the write fails with an I/O or disposed-object error in a telnet
        /// session, the listen loop is told to stop; in other sessions the error is swallowed.
        /// </summary>
        protected void WriteLine(string text)
        {
            try
            {
                Output(text + "\r\n");
            }
            catch (IOException)
            {
                if (telnetSession) { runListenThread = false; }
            }
            catch (ObjectDisposedException)
            {
                if (telnetSession) { runListenThread = false; }
            }
        }

        /// <summary>
        /// Each character is cast straight to a byte, so only characters up to U+00FF are sent
        /// unchanged; higher ones keep just their low byte. Write errors are handled the same way
        /// as in WriteLine.
        /// </summary>
        private void Output(string text)
        {
            int i;
            byte[] data = new byte[text.Length];
            for (i = 0; i < text.Length; i++)
            {
                data[i] = (byte)text[i];
            }
            try
            {
                stream.Write(data, 0, text.Length);
            }
            catch (IOException)
            {
                if (telnetSession) { runListenThread = false; }
            }
            catch (ObjectDisposedException)
            {
                if (telnetSession) { runListenThread = false; }
            }
        }

        /// <summary>
        /// When called from another thread, it re-runs itself on the form's UI thread through
        /// Invoke, which waits for it to finish. It restores a minimized form, shows it, and gives
        /// it focus only if it is not an MDI child.
        /// </summary>
        public void ShowCommand()
        {
            if (parentForm != null && !parentForm.IsDisposed)
            {
                if (parentForm.InvokeRequired)
                {
                    ShowCommandDelegate show = new ShowCommandDelegate(ShowCommand);
                    parentForm.Invoke(show);
                    return;
                }
                if (parentForm.WindowState == FormWindowState.Minimized)
                {
                    parentForm.WindowState = parentForm.WindowState = FormWindowState.Normal;
                }
                parentForm.Show();
                if (parentForm.MdiParent == null)
                {
                    parentForm.Focus();
                }
            }
        }

        /// <summary>
        /// Hides the form on its UI thread, using the same Invoke pattern as ShowCommand.
        /// </summary>
        public void HideCommand()
        {
            if (parentForm != null && !parentForm.IsDisposed)
            {
                if (parentForm.InvokeRequired)
                {
                    HideCommandDelegate show = new HideCommandDelegate(HideCommand);
                    parentForm.Invoke(show);
                    return;
                }
                parentForm.Hide();
            }
        }

        /// <summary>
        /// Sets the window state back to Normal on the form's UI thread.
        /// </summary>
        public void RestoreCommand()
        {
            if (parentForm != null && !parentForm.IsDisposed)
            {
                if (parentForm.InvokeRequired)
                {
                    RestoreCommandDelegate restore = new RestoreCommandDelegate(RestoreCommand);
                    parentForm.Invoke(restore);
                    return;
                }
                parentForm.WindowState = FormWindowState.Normal;
            }
        }

        /// <summary>
        /// Minimizes the form on its UI thread.
        /// </summary>
        public void MinimizeCommand()
        {
            if (parentForm != null && !parentForm.IsDisposed)
            {
                if (parentForm.InvokeRequired)
                {
                    MinimizeCommandDelegate minimize = new MinimizeCommandDelegate(MinimizeCommand);
                    parentForm.Invoke(minimize);
                    return;
                }
                parentForm.WindowState = FormWindowState.Minimized;
            }
        }

        /// <summary>
        /// The token is passed through Invoke as a one-element argument array. Only "true" makes
        /// the form topmost, and the state is saved under HKEY_CURRENT_USER as TopMostState, 1 or
        /// 0.
        /// </summary>
        public void TopMostCommand(string token)
        {
            if (parentForm != null && !parentForm.IsDisposed)
            {
                if (parentForm.InvokeRequired)
                {
                    TopMostCommandDelegate topMost = new TopMostCommandDelegate(TopMostCommand);
                    parentForm.Invoke(topMost, new object[] { token });
                    return;
                }
                if (token == "true")
                {
                    parentForm.TopMost = true;
                    Microsoft.Win32.Registry.SetValue(
                        "HKEY_CURRENT_USER\\SOFTWARE\\Soltavio\\BaseGUI",
                        "TopMostState", 1);
                }
                else
                {
                    parentForm.TopMost = false;
                    Microsoft.Win32.Registry.SetValue(
                        "HKEY_CURRENT_USER\\SOFTWARE\\Soltavio\\BaseGUI",
                        "TopMostState", 0);
                }
            }
        }

        /// <summary>
        /// Only "on" shows the control box; every other token hides it.
        /// </summary>
        public void ControlBoxCommand(string token)
        {
            if (parentForm != null && !parentForm.IsDisposed)
            {
                if (parentForm.InvokeRequired)
                {
                    ControlBoxCommandDelegate controlBox = new ControlBoxCommandDelegate(ControlBoxCommand);
                    parentForm.Invoke(controlBox, new object[] { token });
                    return;
                }
                if (token == "on")
                {
                    parentForm.ControlBox = true;
                }
                else
                {
                    parentForm.ControlBox = false;
                }
            }
        }

        /// <summary>
        /// Only "on" sets the flag; any other token clears it, including the "false" that QUIT
        /// passes.
        /// </summary>
        public void HideInsteadOfCloseCommand(string token)
        {
            ((BaseGuiForm)parentForm).HideInsteadOfClose = (token == "on");
        }

        /// <summary>
        /// Closes the form on its UI thread, using the same Invoke pattern as ShowCommand.
        /// </summary>
        public void ShutdownCommand()
        {
            if (parentForm != null && !parentForm.IsDisposed)
            {
                if (parentForm.InvokeRequired)
                {
                    ShutdownCommandDelegate shutdown = new ShutdownCommandDelegate(ShutdownCommand);
                    parentForm.Invoke(shutdown);
                    return;
                }
                parentForm.Close();
            }
        }

        /// <summary>
        /// Replies with "value;local timestamp" for one parameter. Parameter names are matched
        /// without regard to case, and an unknown name gives "&lt;unknown parameter&gt;".
        /// </summary>
        private void TimedDataCommand(string command, string[] tokens, out string reply)
        {
            // The name is matched without regard to case by walking the linked list. A timestamp
            // before the year 1900 makes it send "GET name" to the logger first; that
            // transaction's reply is not used, and the value printed is whatever the list entry
            // holds afterwards. Numbers are given to six decimals, for example 1.5 gives
            // "1.500000;" followed by the local timestamp.
            StringBuilder replyBuilder = new StringBuilder();
            if (tokens.GetUpperBound(0) > 0)
            {
                string param = tokens[1].ToUpper();
                string paramReply;
                if (dataLogger.paramsList != null)
                {
                    LinkedListNode<LogData> currentParam = null;
                    for (currentParam = dataLogger.paramsList.First; 
                        currentParam != null && string.Compare(currentParam.Value.param, param, true) != 0; 
                        currentParam = currentParam.Next)
                    {
                    }
                    if (currentParam != null)
                    {
                        if (currentParam.Value.timeStamp.Year < 1900)
                        {
                            dataLogger.Transaction("GET " + currentParam.Value.param, out paramReply);
                        }
                        if (currentParam.Value.dataValid == true)
                        {
                            replyBuilder.Append(currentParam.Value.data.ToString("0.000000"));
                        }
                        else
                        {
                            replyBuilder.Append(currentParam.Value.text);
                        }
                        replyBuilder.Append(";");
                        replyBuilder.Append(currentParam.Value.timeStamp.ToLocalTime().ToString());
                    }
                    else
                    {
                        replyBuilder.Append("<unknown parameter>");
                    }
                }
                else
                {
                    // With no parameter list, the serial interface is asked directly using the
                    // upper-cased name, and the reply is stamped with the current local time.
                    dataLogger.iSerial.Transaction("GET " + param, out paramReply);
                    replyBuilder.Append(paramReply);
                    replyBuilder.Append(";");
                    replyBuilder.Append(DateTime.Now.ToString());
                }
            }
            else
            {
                replyBuilder.Append("No parameter specified");
            }
            reply = replyBuilder.ToString();
        }

        /// <summary>
        /// Bridges the network stream and the serial port byte for byte: this thread copies network
        /// bytes to serial, while a RevRead thread copies serial bytes back. It only works when the
        /// serial mutex can be taken; otherwise just the enter and exit messages are written.
        /// </summary>
        private void TimeOutStateCommand()
        {
            bool turnAround = false;
            WriteLine("");
            WriteLine("---Send 0x03 to leave time out state");
            WriteLine("---Entering time out state");
            if (dataLogger.iSerial.GetMutex())
            {
                Thread revRead = new Thread(new ThreadStart(RevRead));
                revRead.Name = "RevRead thread";
                revRead.Priority = ThreadPriority.AboveNormal;
                revRead.Start();
                // The loop ends on byte 0x03, on end of stream (-1), on an I/O or disposed-object
                // error, or when runListenThread turns false. Read timeouts simply loop again, and
                // each pass refreshes the listen-thread and logger thread times.
                while (!turnAround && runListenThread)
                {
                    listenThreadTime = DateTime.Now;
                    dataLogger.logThreadTime = listenThreadTime;
                    try
                    {
                        int b = stream.ReadByte();  // Send out what's coming in over the network link
                        char c = (char)b;
                        if (b == -1 || c == (char)0x3)        // On a 0x3, turn around and leave, sending a "Test" command to DataLogge
                        {
                            turnAround = true;
                        }
                        else
                        {
                            dataLogger.iSerial.WriteByte(c);
                        }
                    }
                    catch (TimeoutException)
                    {
                        // Until a 0x3 comes over the net, this thread will keep running
                    }
                    catch (IOException)
                    {
                        turnAround = true;
                    }
                    catch (ObjectDisposedException)
                    {
                        turnAround = true;
                    }
                }
                // Abort raises ThreadAbortException in RevRead, which ends its loop, and Join
                // waits for it to finish. Only then is the mutex released and two TEST commands
                // sent to the device.
                revRead.Abort();
                revRead.Join();
                dataLogger.iSerial.ReleaseMutex();
                dataLogger.iSerial.SendCommand("TEST");
                dataLogger.iSerial.SendCommand("TEST");
            }
            WriteLine("");
            WriteLine("---Exiting time out state");
        }

        /// <summary>
        /// A separate thread executing RevRead is responsible for grabbing serial stream input from the DataLogger unit, and sending it out
        /// over the net.
        /// </summary>
        void RevRead()
        {
            // Copies each serial byte to the network stream until it is aborted, the listen thread
            // stops, or an I/O or disposed-object error occurs. Read timeouts keep it looping.
            bool exit = false;
            while (!exit && runListenThread)
            {
                try
                {
                    char c = (char)dataLogger.iSerial.ReadByte();
                    stream.WriteByte((byte)c);
                }
                catch (TimeoutException)
                {
                    // Until we get a ThreadAbortException, keep reading
                }
                catch (ThreadAbortException)
                {
                    exit = true;
                }
                catch (IOException)
                {
                    exit = true;
                }
                catch (ObjectDisposedException)
                {
                    exit = true;
                }
            }
        }

        /// <summary>
        /// Lists the Systems table as one line: a header followed by one
        /// "ID[*]\tproduct;\tdescription;" entry per row, where "*" marks the logger's current
        /// systemID. For example, a current row with ID 2 starts "2*\t". If the query returns no
        /// result set, the reply is empty.
        /// </summary>
        private void AccessLogDataCommand(string command, string[] tokens, out string reply)
        {
            SqlCeCommand sqlCeCommand = new SqlCeCommand();
            StringBuilder builder = new StringBuilder();
            sqlCeCommand.CommandText = "SELECT ID, ProductID, Description FROM Systems";
            using (SqlCeResultSet SystemTable = dataLogger.sqlCe.ExecuteReader(sqlCeCommand))
            {
                if (SystemTable != null)
                {
                    builder.Append("ID\tProduct\tDescription;");
                    while (SystemTable.Read())
                    {
                        int ID = SystemTable.GetInt32(0);
                        builder.Append(ID);
                        if (ID == dataLogger.systemID)
                        {
                            builder.Append('*');
                        }
                        builder.Append('\t');
                        builder.Append(dataLogger.sqlCe.GetProductDescription((SqlCeWrapper.Products)SystemTable.GetInt32(1)));
                        builder.Append(";\t");
                        builder.Append(SystemTable.GetString(2));
                        builder.Append(";");
                    }
                    SystemTable.Close();
                    SystemTable.Dispose();
                }
            }
            sqlCeCommand.Dispose();
            reply = builder.ToString();
        }

        /// <summary>
        /// Holds the last value sent for one parameter; see the change rule in DecolumateOutput.
        /// </summary>
        private class LastValue
        {
            public bool dataValid;
            public float dataValue;
            public string textValue;
        }

        /// <summary>
        /// These delegate signatures let each window method re-invoke itself through
        /// Control.Invoke, with the token passed as an argument where the method takes one.
        /// </summary>
        private delegate void ShowCommandDelegate();
        private delegate void HideCommandDelegate();
        private delegate void RestoreCommandDelegate();
        private delegate void MinimizeCommandDelegate();
        private delegate void TopMostCommandDelegate(string token);
        private delegate void ControlBoxCommandDelegate(string token);
        private delegate void ShutdownCommandDelegate();
    }
}
