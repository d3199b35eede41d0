/*
 * Holds an ordered list of script steps, runs them on a background thread, and reads and writes
 * them as tab-separated text files. ScriptRunner owns the step list: the UI edits it by zero-based
 * index, and LoadScript and SaveScript convert it to and from lines that each node type writes in
 * its own Save method. Start or StartFrom spawns a thread that builds a log file path and then
 * calls each node's Execute in order. That thread passes the shared isRunning flag by reference so
 * Stop can cut a delay or a pass short, and it reports progress through the status and iteration
 * delegates. DelayNode waits in one-second slices, and CommandNode sends text to the command
 * prompt or the serial port and logs the reply.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using BaseGui;
using CommsLibrary;

class ScriptRunner
{

    /// <summary>
    /// The list order is the execution order, and the zero-based positions here are the indices
    /// used by RemoveNode, MoveNodeUp, MoveNodeDown, EditNode and StartFrom.
    /// </summary>
    private LinkedList<ScriptNode> script = new LinkedList<ScriptNode>();

    /// <summary>
    /// Set by every change made through this class and cleared only after a successful SaveScript
    /// or LoadScript.
    /// </summary>
    public bool isDirty = false;

    /// <summary>
    /// True while the run thread's body is active; StartFrom refuses to start a second run while it
    /// is set.
    /// </summary>
    public bool isExecuting = false;
    /// <summary>
    /// The stop request flag, passed by reference into each node's Execute so a running node can
    /// see Stop without waiting for the pass to finish.
    /// </summary>
    private bool isRunning = false;
    private int startStep = 0;

    private Thread runThread;
    private ScriptStatusDelegate statusDelegate;
    private ScriptLoopCountDelegate iterationsDelegate;

    private ISerial serialPort;
    private DataLoggerCommandPrompt commandPrompt;

    /// <summary>
    /// Built fresh at the start of each run and passed to every node, so all steps of one run
    /// append to the same file.
    /// </summary>
    private string logFileName;

    public string fileName = "";
    public string filePath = "";
    public string logDirectory = "";

    /// <summary>
    /// The two repeat flags are read by RunThread after each pass; when both are false the script
    /// runs once.
    /// </summary>
    public bool repeatForever = false;
    public bool repeatCounted = false;
    public int repeatCount = 0;

    public ScriptRunner(ISerial a_serialPort, DataLoggerCommandPrompt a_commandPrompt, ScriptStatusDelegate a_statusDelegate, ScriptLoopCountDelegate a_iterationsDelegate)
    {
        // The serial port and command prompt are kept so LoadScript can hand them to the nodes it
        // creates.
        serialPort = a_serialPort;
        commandPrompt = a_commandPrompt;
        statusDelegate = a_statusDelegate;
        iterationsDelegate = a_iterationsDelegate;
    }

    public void PopulateListView(ListView listView)
    {
        listView.Items.Clear();

        LinkedListNode<ScriptNode> node = script.First;
        while (node != null)
        {
            // Each row gets an empty second column, and row i corresponds to step i, the index
            // RunThread passes to the status delegate.
            listView.Items.Add(node.Value.ToString()).SubItems.Add("");
            node = node.Next;
        }
    }

    public void Start()
    {
        StartFrom(0);
    }

    public void StartFrom(int a_startStep)
    {
        if (!isExecuting)
        {
            isRunning = true;

            // An out-of-range start index falls back to the first step rather than running
            // nothing.
            if (a_startStep >= script.Count)
            {
                startStep = 0;
            }
            else
            {
                startStep = a_startStep;
            }

            runThread = new Thread(RunThread);
            runThread.Name = "Script_RunThread";
            runThread.Start();
        }
    }

    public void Stop()
    {
        // Only clears the flag; the run thread and any delay in progress notice it at their next
        // check, so the stop is not immediate.
        isRunning = false;
    }

    private void RunThread()
    {
        isExecuting = true;

        int iterationNumber = 1;

        // A configured log directory takes precedence; otherwise a ScriptLogs folder is created
        // next to the script file. For example a script at C:\scripts\burnin.txt with no log
        // directory gives C:\scripts\ScriptLogs\burnin as the base name.
        if (logDirectory.Length > 0)
        {
            logFileName = Path.Combine(logDirectory, Path.GetFileNameWithoutExtension(filePath));
        }
        else if (filePath.Length != 0)
        {
            string logFolder = Path.Combine(Path.GetDirectoryName(filePath), "ScriptLogs");
            Directory.CreateDirectory(logFolder);
            logFileName = Path.Combine(logFolder, Path.GetFileNameWithoutExtension(filePath));
        }
        else
        {
            logFileName = "";
        }

        // Strips exactly four characters, so a script named burnin_log produces the base name
        // burnin.
        if (logFileName.EndsWith("_log")) // remove log suffix if it was accidentally entered by the user
        {
            logFileName = logFileName.Substring(0, logFileName.Length - 4);
        }

        string parameter = "";

        // When the port reports a socket number, it becomes a subfolder named SN_ plus that value
        // under the base name, so logs from different units stay apart; with no base name the
        // folder Controller is used instead.
        if (serialPort.GetParam("Socket Number", out parameter))
        {
            if (parameter.Contains("No serial connection") == false)
            {
                if (logFileName == "")
                {
                    logFileName = "Controller";
                }
                logFileName = Path.Combine(logFileName, "SN_" + parameter);
            }
        }

        DateTime startTime = DateTime.Now;
        // Appends the run start time as year_month_day_hour_minute_second, so each run normally
        // gets its own file.
        logFileName += "_" + startTime.ToString("yyyy_MM_dd_HH_mm_ss");

        // check if a file already exists with this name, and append seconds to the end of the name if it is already there
        if (System.IO.File.Exists(logFileName + ".txt"))
        {
            logFileName = logFileName + startTime.ToString("ss");
        }

        if (logFileName == "")
        {
            logFileName = "outputLog"; // set a log file name if the user has not done so
        }
        else
        {
            // Only at this point does the name gain its .txt extension; the containing folder is
            // created here, and any error from that is ignored.
            logFileName += ".txt";
            // the script-name folder above SN_<serial> may not exist yet
            try { Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(logFileName))); } catch (Exception) { }
        }

        // Written with append false, so this entry creates the file or overwrites any existing
        // one; every later write appends.
        WriteLogEntry("=== NEW TEST ITERATION ===", false);

        LinkedListNode<ScriptNode> node = script.First;
        int step;
        // Skips forward to the start step, but stops at the last node, so the loop can never move
        // past the end of the list.
        for (step = 0; step < startStep && node.Next != null; node = node.Next, step++) ;
        do
        {
            // A step index of -1 is sent at the start of each pass and again on finish, separately
            // from the per-step updates below.
            statusDelegate("", -1, "");
            iterationsDelegate("Test iteration " + iterationNumber.ToString());

            while (node != null && isRunning)
            {
                // Each step is reported twice: once with an empty result as it starts, and again
                // with the string its Execute returned.
                statusDelegate("", step, "");

                // Passing isRunning by reference lets a node end early when Stop is called, and
                // the while condition then ends the pass.
                string result = node.Value.Execute(statusDelegate, step, ref isRunning, logFileName);

                statusDelegate("", step, result);

                node = node.Next;
                step++;
            }
            // For repeat forever, the iteration counter is increased and the pass restarts from
            // the first step, not from startStep.
            if (repeatForever)
            {
                iterationNumber++;
                node = script.First;
                step = 0;
            }
            // In counted mode the counter is increased after each pass. With repeatCount 3 the
            // passes run as iterations 1, 2 and 3, the counter then reaches 4, and the check below
            // ends the loop.
            if (repeatCounted)
            {
                iterationNumber++;
                if (iterationNumber != 0)
                {
                    node = script.First;
                    step = 0;
                }
            }
            // With neither repeat flag set, this breaks after one pass. The outer while also ends
            // once Stop has cleared isRunning.
            if (!repeatForever && (!repeatCounted || iterationNumber >= repeatCount + 1))
            {
                break;
            }
        } while (isRunning);

        // Cleared before the final status and log calls, so a new run may already be started while
        // this thread is still writing its last entry.
        isExecuting = false;
        statusDelegate("Ready", -1, "");
        iterationsDelegate("");

        // The closing log line is chosen in order: first an abort, then a single run, then a
        // completed counted run, and otherwise a plain completion.
        if (!isRunning) // abort
        {
            WriteLogEntry("Test Aborted", true);
        }
        else if (!repeatForever && !repeatCounted)
        {
            WriteLogEntry("Test completed 1 time", true);
        }
        else if (repeatCounted && iterationNumber >= repeatCount + 1)
        {
            WriteLogEntry("Test completed " + iterationNumber.ToString(), true);
        }
        else
        {
            WriteLogEntry("Test completed", true);
        }
    }

    private void WriteLogEntry(string outputText, bool append)
    {
        // attempt to write text to an action record
        try
        {
            // Opens and closes the file for each entry, so nothing stays locked between steps; any
            // exception is caught and the entry is silently lost.
            StreamWriter outputFile = new StreamWriter(logFileName, append);
            outputFile.WriteLine(outputText);
            outputFile.Close();
            outputFile.Dispose();
        }
        catch (Exception ex)
        {
        }
    }


    public void AddNode(ScriptNode step)
    {
        // New steps always go to the end of the list, whatever row is selected.
        script.AddLast(step);
        isDirty = true;
    }

    public void RemoveNode(int nodeAt)
    {
        LinkedListNode<ScriptNode> node = script.First;
        // Walks forward to the zero-based index; an index past the end leaves node null and
        // nothing is removed.
        for (int i = 0; node != null && i < nodeAt; node = node.Next, i++) ;
        if (node != null)
        {
            script.Remove(node);
            isDirty = true;
        }
    }
    public void MoveNodeDown(int nodeAt)
    {
        LinkedListNode<ScriptNode> node = script.First;
        for (int i = 0; node != null && i < nodeAt; node = node.Next, i++) ;
        if (node != null)
        {
            // Despite its name this is the following node. Removing the node and reinserting it
            // after that one swaps the two: in A,B,C,D moving index 2 gives A,B,D,C. The last node
            // stays where it is.
            LinkedListNode<ScriptNode> previousNode = node.Next;
            if (previousNode != null)
            {
                script.Remove(node);
                script.AddAfter(previousNode, node);
                isDirty = true;
            }
        }
    }
    public void MoveNodeUp(int nodeAt)
    {
        LinkedListNode<ScriptNode> node = script.First;
        for (int i = 0; node != null && i < nodeAt; node = node.Next, i++) ;
        if (node != null)
        {
            // Removing the node and reinserting it before the one ahead swaps the pair; index 0
            // has no previous node and stays where it is.
            LinkedListNode<ScriptNode> previousNode = node.Previous;
            if (previousNode != null)
            {
                script.Remove(node);
                script.AddBefore(previousNode, node);
                isDirty = true;
            }
        }
    }

    public bool EditNode(int nodeAt, Form parent)
    {
        LinkedListNode<ScriptNode> node = script.First;
        for (int i = 0; node != null && i < nodeAt; node = node.Next, i++) ;
        if (node != null)
        {
            // The script is marked dirty before the dialog opens, whether or not the user confirms
            // the edit.
            isDirty = true;
            return node.Value.Edit(parent);
        }
        else
        {
            return false;
        }
    }

    public void SaveScript(string filePath)
    {
        this.filePath = filePath;

        StreamWriter scriptFile = new StreamWriter(filePath);

        // The header line is written only when a repeat mode is set; for a single run the file
        // starts with the log line or the first step, and LoadScript then treats it as a single
        // run.
        string outputEntry = "SabreScriptVersion2\t";

        if (repeatCounted)
        {
            outputEntry += repeatCount.ToString();
            scriptFile.WriteLine(outputEntry);
        }
        else if (repeatForever)
        {
            outputEntry += "Yes";
            scriptFile.WriteLine(outputEntry);
        }

        if (logDirectory.Length > 0)
        {
            // Stores the log directory, not a file name, under the LogFileName key that LoadScript
            // looks for.
            outputEntry = "LogFileName\t" + logDirectory;
            scriptFile.WriteLine(outputEntry);
        }

        LinkedListNode<ScriptNode> node = script.First;
        while (node != null)
        {
            // Each node writes its own line, which must match a keyword LoadScript recognises.
            node.Value.Save(scriptFile);

            node = node.Next;
        }

        scriptFile.Close();
        scriptFile.Dispose();

        // extract file name
        int slashPosition1 = 0, slashPosition2 = 0;

        // Scans to the last backslash so fileName keeps just the final part, for example
        // C:\scripts\burnin.txt gives burnin.txt.
        while (slashPosition2 != -1)
        {
            slashPosition1 = slashPosition2;
            slashPosition2 = filePath.IndexOf('\\', slashPosition1 + 1);
        }
        fileName = filePath.Substring(slashPosition1 + 1);

        isDirty = false;
    }

    public void LoadScript(string filePath)
    {
        this.filePath = filePath;

        StreamReader scriptFile = new StreamReader(filePath);

        // The current steps are discarded before parsing, so a load that fails part way leaves
        // only the steps read so far.
        script.Clear();

        string line = scriptFile.ReadLine();

        int lineNumber = 1;

        bool passFileOpen = true;

        //first line is version name
        if (line != null && line.StartsWith("SabreScriptVersion"))
        {
            string[] parameters = line.Split('\t');
            // The header only affects the repeat mode when it has exactly one tab-separated value;
            // Yes means repeat forever, an integer means that many runs, and anything else means a
            // single run.
            if (parameters.GetLength(0) == 2)
            {
                if (parameters[1] == "Infinitely")
                {
                    repeatForever = false;
                    repeatCounted = false;
                }
                else if (parameters[1] == "Yes")
                {
                    repeatForever = true;
                    repeatCounted = false;
                }
                else if (Int32.TryParse(parameters[1], out repeatCount) == true)
                {
                    repeatForever = false;
                    repeatCounted = true;
                }
                else
                {
                    repeatForever = false;
                    repeatCounted = false;
                }
            }
            // The header line is consumed only when present, so the optional LogFileName line and
            // then the steps are read from the correct line.
            lineNumber++;
            line = scriptFile.ReadLine();

        }
        else
        {
            repeatForever = false;
            repeatCounted = false;
        }

        // The LogFileName line is optional and must come directly after the header or at the top;
        // when it is absent the log directory is reset to empty.
        if (line != null && line.StartsWith("LogFileName"))
        {
            string[] parameters = line.Split('\t');
            if (parameters.Length == 2)
            {
                logDirectory = parameters[1];
            }
            else
            {
                logDirectory = "";
            }
            lineNumber++;
            line = scriptFile.ReadLine();
        }
        else
        {
            logDirectory = "";
        }

        // Reading stops after the first line that cannot be parsed; steps already read stay in the
        // list.
        while (line != null && passFileOpen == true)
        {
            string[] parameters = line.Split('\t');
            double delaySeconds;
            // Each step line needs a keyword and at least one value after a tab; extra fields are
            // ignored.
            if (parameters[0] == "CommentNode" && parameters.GetUpperBound(0) >= 1)
            {
                MessageScriptNode newNode = new MessageScriptNode();
                newNode.MessageText = parameters[1];
                script.AddLast(newNode);
            }
            else if (parameters[0] == "Serial" && parameters.GetUpperBound(0) >= 1)
            {
                CommandNode newNode = new CommandNode(serialPort, commandPrompt);
                newNode.Command = parameters[1];
                script.AddLast(newNode);
            }
            else if (parameters[0] == "Optimize" && parameters.GetUpperBound(0) >= 1)
            {
                OptimizeServoScriptNode newNode = new OptimizeServoScriptNode(serialPort);
                // The saved names map to the servo enum; an unknown name reports the line number,
                // ends the load, and the node is still added with its default servo.
                switch (parameters[1])
                {
                    case "TTcommand":
                        newNode.servo = OptimizeServoScriptNode.servoType.ThermaTrack;
                        break;
                    case "Diode1":
                        newNode.servo = OptimizeServoScriptNode.servoType.Diode1;
                        break;
                    case "Diode2":
                        newNode.servo = OptimizeServoScriptNode.servoType.Diode2;
                        break;
                    case "Diode3":
                        newNode.servo = OptimizeServoScriptNode.servoType.Diode3;
                        break;
                    case "Diode4":
                        newNode.servo = OptimizeServoScriptNode.servoType.Diode4;
                        break;
                    case "SHG":
                        newNode.servo = OptimizeServoScriptNode.servoType.SecondHarmonic;
                        break;
                    case "THG":
                        newNode.servo = OptimizeServoScriptNode.servoType.ThirdHarmonic;
                        break;
                    case "FHG":
                        newNode.servo = OptimizeServoScriptNode.servoType.FourthHarmonic;
                        break;
                    default:
                        MessageBox.Show("Unknown servo type " + parameters[1] + " found in line " + lineNumber.ToString(), "File Open Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        passFileOpen = false;
                        break;
                }
                script.AddLast(newNode);
            }
            else if (parameters[0] == "Delay" && parameters.GetUpperBound(0) >= 1 && double.TryParse(parameters[1], out delaySeconds))
            {
                DelayNode newNode = new DelayNode();
                newNode.DelaySeconds = delaySeconds;
                script.AddLast(newNode);
            }
            else
            {
                MessageBox.Show("Invalid Command " + line + " found in line " + lineNumber.ToString(), "File Open Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                passFileOpen = false;
            }
            // lineNumber counts every line read, including the header and log lines, so error
            // messages refer to the file's own line numbers.
            lineNumber++;
            line = scriptFile.ReadLine();
        }
        scriptFile.Close();
        scriptFile.Dispose();

        int slashPosition1 = 0, slashPosition2 = 0;

        while (slashPosition2 != -1)
        {
            slashPosition1 = slashPosition2;
            slashPosition2 = filePath.IndexOf('\\', slashPosition1 + 1);
        }
        fileName = filePath.Substring(slashPosition1 + 1);

        isDirty = false;
    }
}

class DelayNode : ScriptNode
{
    /// <summary>
    /// The delay in seconds; it is converted to whole milliseconds by truncation when executed.
    /// </summary>
    public double DelaySeconds;

    public override string ToString()
    {
        return "Delay\t" + DelaySeconds.ToString() + "\tsec";
    }

    public override string Execute(ScriptStatusDelegate statusDelegate, int step, ref bool run, string logFileName)
    {
        DateTime commandStart = DateTime.Now;
        int elapsedMilliseconds = 0; // set the amount of time spent pausing equal to 0

        // For example 3.5 seconds gives 3500 ms, while 0.0005 seconds truncates to 0, which skips
        // both waits.
        int delayTimeMilliseconds = (int)(DelaySeconds * 1000.0d); // convert to milliseconds

        // loop in a text box update, pausing for 1 second each loop, to prevent message loop from running out of memory
        while (elapsedMilliseconds < (delayTimeMilliseconds - 1000) && run)
        {
            // update the text box outside of the thread
            ScriptStatusDelegate dlge = statusDelegate;
            // Integer division rounds the remaining time down to whole seconds.
            string statusString = "Pausing for " + ((delayTimeMilliseconds - elapsedMilliseconds) / 1000).ToString() + " seconds";
            int statusInt = -1;
            string statusString2 = "";
            dlge(statusString, statusInt, statusString2);

            // wait for 1 second
            System.Threading.Thread.Sleep(1000);

            // update time spent waiting
            elapsedMilliseconds += 1000;
        }

        // pause the thread for the remaining time
        if (delayTimeMilliseconds > elapsedMilliseconds && run)
        {
            if (delayTimeMilliseconds - elapsedMilliseconds == 1000)
            {
                statusDelegate("Pausing for 1 second", -1, "");
            }
            System.Threading.Thread.Sleep(delayTimeMilliseconds - elapsedMilliseconds);
        }

        TimeSpan executionTime = DateTime.Now - commandStart;

        // The logged time is measured wall time, so it includes the status callbacks and any early
        // stop.
        WriteToLog(logFileName, "[" + commandStart.ToString("ddMMMyyyy HH:mm:ss") + "] Executed Delay Command; Time = " + executionTime.TotalMilliseconds.ToString("#,#0"));
        
        return "Complete";
    }

    public override bool Edit(Form parent) // form for Delay
    {
        TextForm waitForm = new TextForm(parent.Font) ;

        waitForm.Text = "Edit Delay Command";
        waitForm.textBoxLabel.Text = "Please enter the delay time in seconds:";
        // The dialog accepts only a floating-point value, and DelaySeconds changes only when the
        // user presses OK.
        waitForm.requireFloat = true;
        waitForm.floatNumber = DelaySeconds;
        waitForm.Icon = parent.Icon;
        waitForm.StartPosition = FormStartPosition.CenterParent;

        if (waitForm.ShowDialog() == DialogResult.OK)
        {
            DelaySeconds = waitForm.floatNumber;
            return true;
        }
        return false;
    }

    public override void Save(StreamWriter stream)
    {
        // Matches the Delay line format that LoadScript parses with double.TryParse.
        stream.WriteLine("Delay\t" + DelaySeconds.ToString());
    }
}

class CommandNode : ScriptNode
{
    /// <summary>
    /// Either a raw serial command or a USB or SERIAL prefix followed by a tab and a command prompt
    /// command.
    /// </summary>
    public string Command = "";

    private ISerial serialPort;
    private DataLoggerCommandPrompt commandPrompt;

    //constructor
    public CommandNode(ISerial a_serialPort, DataLoggerCommandPrompt a_commandPrompt)
    {
        serialPort = a_serialPort;
        commandPrompt = a_commandPrompt;
    }

    public override string ToString()
    {
        return Command;
    }

    public override string Execute(ScriptStatusDelegate statusDelegate, int step, ref bool run, string logFileName) 
    {
        DateTime commandStart = DateTime.Now;

        string result = "";

        bool isUSB = false;

        //Is this a command prompt command?
        if (Command.ToUpper().StartsWith("USB\t"))
        {
            string commandRespond = "";
            if (commandPrompt.ProcessCommand(Command.Substring(4), CommandPrompt.Streaming.Serial, out commandRespond))
            {
                if (commandRespond == "")
                {
                    result = "Success";
                }
                else
                {
                    result = commandRespond;
                }
                isUSB = true;
            }
        }
        //Is this a serial command prompt command?
        else if (Command.ToUpper().StartsWith("SERIAL\t"))
        {
            string commandRespond = "";
            if (commandPrompt.ProcessCommand(Command.Substring(7), CommandPrompt.Streaming.Serial, out commandRespond))
            {
                if (commandRespond == "")
                {
                    result = "Success";
                }
                else
                {
                    result = commandRespond;
                }
                isUSB = true;
            }
        }

        // Also reached when the prompt rejects a prefixed command, in which case the whole text,
        // prefix included, is sent to the serial port.
        if (isUSB == false)
        {
            //Talk to the serial port to see some action
            if (serialPort.connected)
            {
                // A successful exchange with no reply text is reported as Success, and a failed
                // one as a timeout or error string.
                if (serialPort.Transaction(Command, out result))
                {
                    if (result == "")
                    {
                        result = "Success";
                    }
                }
                else
                {
                    result = "Timout/Error";
                }
            }
            else
            {
                result = "Serial - No Connection";
            }
        }

        TimeSpan executionTime = DateTime.Now - commandStart;

        // Each log line holds the start time with hundredths, the duration in ms, the command and
        // the result, separated by semicolons.
        WriteToLog(logFileName, "[" + commandStart.ToString("ddMMMyyyy HH:mm:ss.ff") + "; " + executionTime.TotalMilliseconds.ToString("#,#0") + "; " + Command + "; " + result);

        return result;
    }

    public override bool Edit(Form parent) // Form for what we are currently doing
    {
        TextForm commandForm = new TextForm(parent.Font);

        // An empty command means a newly added node, so the dialog title says Insert instead of
        // Edit.
        bool isSpecialCommand = Command != "";

        if (isSpecialCommand)
        {
            commandForm.Text = "Edit Send Command";
        }
        else
        {
            commandForm.Text = "Insert Send Command";
        }

        commandForm.textBoxLabel.Text = "Please enter a serial port command (no carriage return)";
        commandForm.requireNumber = false;
        commandForm.editText = Command;
        commandForm.Icon = parent.Icon;
        commandForm.StartPosition = FormStartPosition.CenterParent;

        if (commandForm.ShowDialog(parent) == DialogResult.OK)
        {
            Command = commandForm.editText;

            return true;
        }
        return false;
    }

    public override void Save(StreamWriter stream)
    {
        // Writes the whole command after the Serial keyword; LoadScript takes the second
        // tab-separated field as the command.
        stream.WriteLine("Serial\t" + Command);
    }
}
