/*
 * Keeps an ordered list of script steps, runs them on a background thread against a shared ISerial
 * link, and loads and saves them as tab-separated text. Editing calls address steps by zero-based
 * position, which matches the row order that Display puts into a ListView. They mark the script
 * edited, and Save and Open clear that mark. Run starts RunThread, which builds a log file name,
 * calls each node's Execute in turn, repeats whole passes according to the repeat settings, and
 * reports progress through the two delegates. Stop only clears a flag that the thread and the
 * delay steps poll.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using System.Threading;
using CommsLibrary;

namespace BaseGui
{
    [ComVisible(false)]
    class Script
    {
        #region Constructor

        /// <summary>
        /// The link is kept for the "?HSN" query at run time and handed to every CommandScriptNode
        /// and OptimizeServoScriptNode that Open creates. Both delegates are invoked on the script
        /// thread.
        /// </summary>
        public Script(ISerial _iSerial, ScriptStatusDelegate pStatusDelegate, ScriptLoopCountDelegate pLoopDelegate)
        {
            iSerial = _iSerial;
            statusDelegate = pStatusDelegate;
            loopDelegate = pLoopDelegate;
        }

        #endregion
        
        #region Public members

        /// <summary>
        /// RunThread itself sets this true once it starts and false when it finishes, so it tracks
        /// the thread rather than the request made by Run.
        /// </summary>
        public bool running;
        /// <summary>
        /// True after any change to the step list or any Edit call, and false after Save or Open.
        /// </summary>
        public bool edited;
        public string name = "";
        public string fileName = "";

        /// <summary>
        /// With repeat set, the script loops until Stop. With only limitedRepeat set, it runs
        /// repeatLimit passes in total.
        /// </summary>
        public bool repeat;
        public bool limitedRepeat;
        public int repeatLimit;

        /// <summary>
        /// Adds one row per step, in list order, with an empty second column. Row i is the same
        /// step that Delete, MoveUp, MoveDown and Edit reach with index i, and that RunThread
        /// reports as step i.
        /// </summary>
        public void Display(ListView listView)
        {
            listView.Items.Clear();
            foreach (ScriptNode node in nodeList)
            {
                ListViewItem listItem = listView.Items.Add(node.ToString());
                listItem.SubItems.Add("");
            }
        }

        public void Run()
        {
            Run(0);
        }

        /// <summary>
        /// Does nothing while running is true. A start step past the end falls back to 0, so Run(5)
        /// on a three-step script starts at the first step.
        /// </summary>
        public void Run(int _startAtStep)
        {
            if (!running)
            {
                run = true;
                if (_startAtStep < nodeList.Count)
                    startAtStep = _startAtStep;
                else
                    startAtStep = 0;
                runThread = new Thread(RunThread);
                runThread.Name = "ScriptThread";
                runThread.Start();
            }
        }

        /// <summary>
        /// Neither waits for nor interrupts the thread. The current step finishes, a delay step
        /// ends within about a second, and the loop exits before the next step.
        /// </summary>
        public void Stop()
        {
            run = false;
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Cleared by Stop and passed by reference into each node's Execute, so a running step can
        /// see a stop request.
        /// </summary>
        private bool run;
        private int startAtStep;
        
        private Thread runThread;
        private ScriptStatusDelegate statusDelegate;
        private ScriptLoopCountDelegate loopDelegate;
        
        /// <summary>
        /// Log name example: fileName "C:\\a\\test.script" with a "?HSN" reply of "123" gives
        /// "C:\\a\\test for SN 123.log". With no file name and no serial reply, the name is
        /// "script.log".
        /// </summary>
        private void RunThread()
        {
            running = true;
            int loopCount = 1;

            logFileName = fileName;
            // Strips the seven-character ".script" extension.
            if (logFileName.EndsWith(".script"))
                logFileName = logFileName.Substring(0, logFileName.Length - 7);

            string serialString;
            if (iSerial.GetParam("?HSN", out serialString))
            {
                // A reply that contains "Error" counts as no serial number and leaves the name
                // unchanged.
                if (!serialString.Contains("Error"))
                {
                    if (logFileName == "")
                        logFileName = "script";
                    logFileName = logFileName + " for SN " + serialString;
                }
            }

            if (logFileName == "")
                logFileName = "script.log";
            else
                logFileName = logFileName + ".log";

            // Passing append false truncates any log left from an earlier run, so each run starts
            // the file with this header row.
            WriteToLog("Type\tTime\tMilliseconds\tCommand\tReply", false);
            LinkedListNode<ScriptNode> listNode = nodeList.First;

            // Moves to the requested start step on the first pass only. An empty list leaves
            // startAtStep at 0, so the loop test fails before listNode, which is then null, is
            // ever used.
            int index = 0;
            for (; index < startAtStep && listNode.Next != null; listNode = listNode.Next, index++) 
            { }

            do
            {
                statusDelegate("Running", -1, "");
                loopDelegate("Loop " + loopCount.ToString());
                // run is checked again before each step, so a stop request takes effect between
                // steps.
                while (listNode != null && run)
                {
                    // The step index is sent first with an empty result, then again with the
                    // result of Execute once the step is done.
                    statusDelegate("", index, "");
                    string results = listNode.Value.Execute(statusDelegate, index, ref run, logFileName);
                    statusDelegate("", index, results);
                    listNode = listNode.Next;
                    index++;
                }

                // With repeat set, the break test below can never hold, so only Stop ends the run.
                // Every later pass starts at step 0, even if the first pass began elsewhere.
                if(repeat)
                {
                    loopCount++;
                    listNode = nodeList.First;
                    index = 0; // start at beginning
                }

                // Worked count for repeatLimit 3: loopCount becomes 2, then 3, then 4 after the
                // third pass. Since 4 >= 3 + 1 the loop breaks, so exactly three passes run.
                if (limitedRepeat)
                {
                    loopCount++;
                    if (loopCount != 0)
                    {
                        listNode = nodeList.First;
                        index = 0; // start at beginning
                    }
                }
                if(!repeat && (!limitedRepeat || loopCount>=repeatLimit+1))
                    break; // break while loop
            }
            while (run);
            // running is cleared before the final delegate calls, so a handler reacting to "Idle"
            // can start a new Run.
            running = false;
            statusDelegate("Idle", -1, "");
            loopDelegate("");
            
            // Only the first matching reason is logged, so a run ended by Stop is reported that
            // way even when it was also set to repeat.
            if(!run)
                WriteToLog("Stopped as run=false");
            else if(!repeat && !limitedRepeat)
                WriteToLog("Stopped as script not set to repeat");
            else if(limitedRepeat && loopCount>=repeatLimit+1)
                WriteToLog("Stopped as loopCount=" + loopCount.ToString());
            else
                WriteToLog("Stopped for unknown reason");
        }

        private void WriteToLog(string text)
        {
            WriteToLog(text, true);
        }

        /// <summary>
        /// Opens and closes the file for every line, so nothing stays locked between steps. Any I/O
        /// failure, such as an unwritable path, is silently dropped and the script carries on.
        /// </summary>
        private void WriteToLog(string text, bool append)
        {
            try
            {
                StreamWriter streamWriter = new StreamWriter(logFileName, append);
                streamWriter.WriteLine(text);
                streamWriter.Close();
                streamWriter.Dispose();
            }
            catch
            { }
        }
        #endregion

        #region Node Management Stuff

        /// <summary>
        /// The list order is both the execution order and the file order. Positions are found by
        /// walking from First, so a lookup costs time in proportion to the index.
        /// </summary>
        private LinkedList<ScriptNode> nodeList = new LinkedList<ScriptNode>();
        private ISerial iSerial;
        string logFileName;

        public void Add(ScriptNode node)
        {
            nodeList.AddLast(node);
            edited = true;
        }

        /// <summary>
        /// An index at or past the end finds no node, changes nothing and leaves edited as it was.
        /// </summary>
        public void Delete(int index)
        {
            LinkedListNode<ScriptNode> listNode = nodeList.First;
            for (int node = 0; listNode != null && node < index; listNode = listNode.Next, node++)
            { }
            if (listNode != null)
            {
                nodeList.Remove(listNode);
                edited = true;
            }
        }

        /// <summary>
        /// Swaps the step with the one after it by removing it and reinserting it after its old
        /// successor. The last step has no successor, so it stays put.
        /// </summary>
        public void MoveDown(int index)
        {
            LinkedListNode<ScriptNode> listNode = nodeList.First;
            for (int node = 0; listNode != null && node < index; listNode = listNode.Next, node++)
            { }
            if (listNode != null)
            {
                LinkedListNode<ScriptNode> connectNode = listNode.Next;
                if (connectNode != null)
                {
                    nodeList.Remove(listNode);
                    nodeList.AddAfter(connectNode, listNode);
                    edited = true;
                }
            }
        }

        /// <summary>
        /// Mirrors MoveDown by reinserting the step before its old predecessor. The first step
        /// stays put.
        /// </summary>
        public void MoveUp(int index)
        {
            LinkedListNode<ScriptNode> listNode = nodeList.First;
            for (int node = 0; listNode != null && node < index; listNode = listNode.Next, node++)
            { }
            if (listNode != null)
            {
                LinkedListNode<ScriptNode> connectNode = listNode.Previous;
                if (connectNode != null)
                {
                    nodeList.Remove(listNode);
                    nodeList.AddBefore(connectNode, listNode);
                    edited = true;
                }
            }
        }

        /// <summary>
        /// Marks the script edited as soon as a step is found, even if the dialog is then
        /// cancelled. Returns the step's own Edit result, or false for an out-of-range index.
        /// </summary>
        public bool Edit(int selectedIndex, Form parent)
        {
            LinkedListNode<ScriptNode> listNode = nodeList.First;
            for (int node = 0; listNode != null && node < selectedIndex; listNode = listNode.Next, node++)
            { }
            if (listNode != null)
            {
                edited = true;
                return listNode.Value.Edit(parent);
            }
            return false;
        }
        #endregion

        #region File Management Stuff

        /// <summary>
        /// Each step writes its own line, and the file is overwritten rather than appended to.
        /// </summary>
        public void Save(string pFileName)
        {
            fileName = pFileName;
            StreamWriter streamWriter = new StreamWriter(fileName);
            for (LinkedListNode<ScriptNode> listItem = nodeList.First; listItem != null; listItem = listItem.Next)
                listItem.Value.Save(streamWriter);
            streamWriter.Close();
            streamWriter.Dispose();
            // Finds the last backslash. For "C:\\dir\\a.script", next goes 2, then 6, then -1,
            // leaving beg at 6, so name becomes "a.script".
            int beg = 0, next = 0;
            do
            {
                beg = next;
                next = fileName.IndexOf('\\', beg + 1);
            }
            while (next != -1);

            name = fileName.Substring(beg + 1);
            edited = false;

        }
        
        /// <summary>
        /// The step list is cleared before parsing. A file that fails partway keeps only the steps
        /// read before the bad line, and reading stops there.
        /// </summary>
        public void Open(string pFileName)
        {
            fileName = pFileName;
            StreamReader streamReader = new StreamReader(fileName);
            nodeList.Clear();
            string line = streamReader.ReadLine();
            string[] split;
            int lineNum = 1;
            double number;
            bool goodFile = true;
            while (line != null && goodFile)
            {
                // Each line holds a kind and a value separated by a tab. Fields after the second
                // are ignored.
                split = line.Split('\t');
                // A Delay whose value does not parse as a number fails every other kind as well,
                // so it ends in the error branch at the bottom.
                if (split[0] == "Delay" && split.GetUpperBound(0) >= 1 && Double.TryParse(split[1], out number))
                {
                    DelayScriptNode delayNode = new DelayScriptNode();
                    delayNode.delay = number;
                    nodeList.AddLast(delayNode);
                }
                else if (split[0] == "Command" && split.GetUpperBound(0) >= 1)
                {
                    CommandScriptNode commandNode = new CommandScriptNode(iSerial);
                    commandNode.command = split[1];
                    nodeList.AddLast(commandNode);
                }
                else if (split[0] == "Optimize" && split.GetUpperBound(0) >= 1)
                {
                    OptimizeServoScriptNode optimizeNode = new OptimizeServoScriptNode(iSerial);
                    // Maps the file codes to servo types; any other code shows an error and stops
                    // the load after this line.
                    switch (split[1])
                    {
                        case "DOP":
                            optimizeNode.servo = OptimizeServoScriptNode.servoType.ThermaTrack;
                            break;
                        case "D1":
                            optimizeNode.servo = OptimizeServoScriptNode.servoType.Diode1;
                            break;
                        case "D2":
                            optimizeNode.servo = OptimizeServoScriptNode.servoType.Diode2;
                            break;
                        case "D3":
                            optimizeNode.servo = OptimizeServoScriptNode.servoType.Diode3;
                            break;
                        case "D4":
                            optimizeNode.servo = OptimizeServoScriptNode.servoType.Diode4;
                            break;
                        case "SHG":
                            optimizeNode.servo = OptimizeServoScriptNode.servoType.SecondHarmonic;
                            break;
                        case "THG":
                            optimizeNode.servo = OptimizeServoScriptNode.servoType.ThirdHarmonic;
                            break;
                        case "FHG":
                            optimizeNode.servo = OptimizeServoScriptNode.servoType.FourthHarmonic;
                            break;
                        default:
                            MessageBox.Show("Unknown optimization " + split[1] + " at line " + lineNum, "Open Script", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                            goodFile = false;
                            break;
                    }
                    nodeList.AddLast(optimizeNode);
                }
                else if (split[0] == "Comment" && split.GetUpperBound(0) >= 1)
                {
                    CommentScriptNode commentNode = new CommentScriptNode();
                    commentNode.comment = split[1];
                    nodeList.AddLast(commentNode);
                }
                else
                {
                    // Any other kind lands here, and so do an empty line and a line with no tab.
                    MessageBox.Show("Problem with script step '" + line + "' at line " + lineNum, "Open Script", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    goodFile = false;
                }
                lineNum++;
                line = streamReader.ReadLine();
            }
            streamReader.Close();
            streamReader.Dispose();
            int beg = 0, next = 0;
            do
            {
                beg = next;
                next = fileName.IndexOf('\\', beg + 1);
            }
            while (next != -1);

            name = fileName.Substring(beg + 1);
            edited = false;
        }

        #endregion
    }

    /// <summary>
    /// Waits delay seconds, reporting the seconds left once per second and logging how long the
    /// wait actually took.
    /// </summary>
    [ComVisible(false)]
    class DelayScriptNode : ScriptNode
    {
        public override string ToString()
        {
            return "Delay for " + delay.ToString() + " seconds";
        }

        public double delay;

        public override string Execute(ScriptStatusDelegate statusDelegate, int step, ref bool run, string logFileName)
        {
            DateTime startTime = DateTime.Now;

            // Example for delay 2.5: delayTime is 2500, and the loop reports 2, then 1, sleeping
            // 1000 ms each time and stopping at counter 2000; the remaining 500 ms are then slept.
            // For delay 3, the loop reports 3 and 2, then the final 1000 ms shows "Delaying for 1
            // second".
            int counter = 0; // in milliseconds
            int delayTime = (int)(delay * 1000);
            // Sleeping in one-second slices lets Stop end the wait within a second. A zero or
            // negative delay skips both the loop and the final sleep.
            for (; counter < delayTime-1000 && run; counter += 1000)
            {
                statusDelegate("Delaying for " + ((delayTime-counter) / 1000).ToString() + " seconds", -1, "");
                Thread.Sleep(1000);
            }
            if (delayTime > counter && run)
            {
                if (delayTime - counter == 1000)
                    statusDelegate("Delaying for 1 second", -1, "");
                Thread.Sleep(delayTime - counter);
            }

            // The logged duration is measured, so it includes the status calls and any sleep
            // overshoot, not just the delay.
            TimeSpan duration = DateTime.Now - startTime;

            WriteToLog(logFileName, "Delay\t" + startTime.ToString() + "\t" + duration.TotalMilliseconds.ToString("F0"));

            return "Done";
        }

        public override bool Edit(Form parent)
        {
            TextForm textForm = new TextForm(parent.Font);
            textForm.Text = "Edit Delay";
            textForm.textBoxLabel.Text = "Delay (Secs)";
            textForm.requireFloat = true;
            textForm.floatNumber = delay;
            textForm.Icon = parent.Icon;
            textForm.StartPosition = FormStartPosition.CenterParent;

            // delay changes only on OK; Cancel leaves it as it was.
            if (textForm.ShowDialog() == DialogResult.OK)
            {
                delay = textForm.floatNumber;
                return true;
            }

            return false;
        }

        public override void Save(StreamWriter stream)
        {
            // Written in the current culture's number format, the same format Double.TryParse in
            // Script.Open uses to read it back.
            stream.WriteLine("Delay\t" + delay.ToString());
        }
    }

    [ComVisible(false)]
    class CommandScriptNode : ScriptNode
    {
        private ISerial iSerial; // COM port stream to send command and get reply
        public CommandScriptNode(ISerial _iSerial)
        {
            iSerial = _iSerial;
        }

        public override string ToString()
        {
            return command;
        }

        public string command = "";
        /// <summary>
        /// The result is the device reply, or "Done" for an empty reply, "Failed" when the
        /// transaction fails, and "Not connected" when there is no link. The log row fills all five
        /// header columns.
        /// </summary>
        public override string Execute(ScriptStatusDelegate statusDelegate, int step, ref bool run, string logFileName)
        {
            DateTime startTime = DateTime.Now;

            string result = "";
            if (iSerial.connected)
            {
                if (iSerial.Transaction(command, out result))
                {
                    if (result == "")
                        result = "Done";
                }
                else
                    result = "Failed";
            }
            else
                result = "Not connected";

            TimeSpan duration = DateTime.Now - startTime;

            WriteToLog(logFileName, "Command\t" + startTime.ToString() + "\t" + duration.TotalMilliseconds.ToString("F0") + "\t" + command + "\t" + result);

            return result;
        }

        public override bool Edit(Form parent)
        {
            TextForm textForm = new TextForm(parent.Font);
            // An empty command means a newly added node, so the title says Add rather than Edit.
            if (command != "")
                textForm.Text = "Edit Command";
            else
                textForm.Text = "Add Command";
            textForm.textBoxLabel.Text = "Command";
            textForm.requireNumber = false;
            textForm.editText = command;
            textForm.Icon = parent.Icon;
            textForm.StartPosition = FormStartPosition.CenterParent;

            if (textForm.ShowDialog(parent) == DialogResult.OK)
            {
                command = textForm.editText;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the "Command" kind that Script.Open reads back into command.
        /// </summary>
        public override void Save(StreamWriter stream)
        {
            stream.WriteLine("Command\t" + command);
        }
    }

    [ComVisible(false)]
    class CommentScriptNode : ScriptNode
    {
        /// <summary>
        /// The leading ";" marks comment rows in the list that Script.Display fills.
        /// </summary>
        public override string ToString()
        {
            return ";" + comment;
        }

        public string comment = "";
        /// <summary>
        /// Leaves the Milliseconds column empty to keep the row aligned with the log header.
        /// Returns an empty result instead of the "Done" that a delay step gives.
        /// </summary>
        public override string Execute(ScriptStatusDelegate statusDelegate, int step, ref bool run, string logFileName)
        {
            WriteToLog(logFileName, "Comment\t" + DateTime.Now.ToString() + "\t\t" + comment);
            return "";
        }

        public override bool Edit(Form parent)
        {
            TextForm textForm = new TextForm(parent.Font);
            if (comment != "")
                textForm.Text = "Edit Comment";
            else
                textForm.Text = "Add Comment";
            textForm.textBoxLabel.Text = "Comment";
            textForm.requireNumber = false;
            textForm.editText = comment;
            textForm.Icon = parent.Icon;
            textForm.StartPosition = FormStartPosition.CenterParent;

            if (textForm.ShowDialog() == DialogResult.OK)
            {
                comment = textForm.editText;
                return true;
            }

            return false;
        }

        public override void Save(StreamWriter stream)
        {
            stream.WriteLine("Comment\t" + comment);
        }
    }
}
