/*
 * Runs one servo-optimize step of a script over the ISerial connection, and also edits, displays
 * and saves that step. Execute sends two clean-up commands, requests the optimize, then polls the
 * servo's STATUS parameter once a second: up to 30 seconds for it to read 1, then up to 60 minutes
 * for it to drop back to 0. When it reaches 0, WaitForTemperature polls the matching actual and
 * demand temperatures until they agree. Every polling loop re-reads the run flag, so clearing it
 * stops the wait and leads to a cancel command. The servo field set by Edit selects the display
 * text, command name, temperature parameters and saved token.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using CommsLibrary;


namespace BaseGui
{
    /// <summary>
    /// ScriptNode class for optimizing a servo
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class OptimizeServoScriptNode : ScriptNode
    {
        /// <summary>
        /// Null means no servo has been chosen yet. ToString then gives an empty string, and Save
        /// writes only "Optimize" and the tab.
        /// </summary>
        public servoType servo;
        /// <summary>
        /// Connection shared by Execute and WaitForTemperature for every command and parameter
        /// read; it is supplied by the constructor.
        /// </summary>
        ISerial iSerial;
        // Result column texts while the step runs: waiting on a command reply, then polling STATUS.
        const string WaitingForNonStatus = "Waiting for reply";
        const string ExpectingStatus = "Running";

        public OptimizeServoScriptNode(ISerial _iSerial)
        {
            iSerial = _iSerial;
            // A new node starts with no servo until Edit stores the user's choice.
            servo = servoType.Null;
        }

        /// <summary>
        /// string representation used in ListBox
        /// </summary>
        public override string ToString()
        {
            string typeName = "";
            switch(servo)
            {
                case servoType.ThermaTrack:
                    typeName = "Optimize Therma Track servo";
                    break;
                case servoType.Diode1:
                    typeName = "Optimize Diode 1 servo";
                    break;
                case servoType.Diode2:
                    typeName = "Optimize Diode 2 servo";
                    break;
                case servoType.Diode3:
                    typeName = "Optimize Diode 3 servo";
                    break;
                case servoType.Diode4:
                    typeName = "Optimize Diode 4 servo";
                    break;
                case servoType.SecondHarmonic:
                    typeName = "Optimize SHG servo";
                    break;
                case servoType.ThirdHarmonic:
                    typeName = "Optimize THG servo";
                    break;
                case servoType.FourthHarmonic:
                    typeName = "Optimize FHG servo";
                    break;
            }
            return typeName;
        }

        /// <summary>
        /// send the commands to optimize this servo
        /// </summary>
        public override string Execute(ScriptStatusDelegate statusDelegate, int step, ref bool run, string logFileName)
        {
            string msg = "";

            if (iSerial.connected)
            {
                string task = "";
                // Maps the servo to the command and STATUS parameter name; for Null, task stays
                // empty and the commands go out with no name.
                switch (servo)
                {
                    case servoType.ThermaTrack:
                        task = "thermatrack";
                        break;
                    case servoType.Diode1:
                        task = "diode1";
                        break;
                    case servoType.Diode2:
                        task = "diode2";
                        break;
                    case servoType.Diode3:
                        task = "diode3";
                        break;
                    case servoType.Diode4:
                        task = "diode4";
                        break;
                    case servoType.SecondHarmonic:
                        task = "shg";
                        break;
                    case servoType.ThirdHarmonic:
                        task = "thg";
                        break;
                    case servoType.FourthHarmonic:
                        task = "fhg_maitai";
                        break;
                }

                // Both commands are sent without checking a reply, and the one-second pause comes
                // before the optimize request.
                iSerial.SendCommand("close_medm 2");
                iSerial.SendCommand("clean_up -f");
                Thread.Sleep(1000);

                statusDelegate("Executing command", step, WaitingForNonStatus);

                // A true result with an empty reply counts as acceptance; a non-empty reply is
                // returned unchanged as this step's error text.
                if(iSerial.Transaction(task + " -Optimize", out msg))
                {
                    if(msg == "")
                    {
                        //start timer
                        DateTime start;
                        start = DateTime.Now;
                        TimeSpan elapsedSpan;

                        //wait for either running or cancel
                        int servoStatus;
                        do
                        {
                            Thread.Sleep(1000);
                            // Status 0 is read here as not running and 1 as running; the first
                            // loop ends as soon as it leaves 0.
                            iSerial.GetParam("STATUS." + task, out servoStatus);
                            elapsedSpan = DateTime.Now - start;
                            // until script is cancelled, process starts or 30 seconds elapse
                        } while (run && servoStatus == 0 && elapsedSpan.TotalSeconds < 30);

                        // ran at some point during loop
                        if (servoStatus == 1)
                        {
                            // The status text names the servo by its enum name, e.g. "Waiting for
                            // Diode1 to finish".
                            statusDelegate("Waiting for " + servo.ToString() + " to finish", step, ExpectingStatus);
                            //start timer
                            start = DateTime.Now;

                            // will execute until done, fails after 60 minutes, or cancel by user
                            do
                            {
                                Thread.Sleep(1000);
                                iSerial.GetParam("STATUS." + task, out servoStatus);
                                elapsedSpan = DateTime.Now - start;
                                // until script is cancelled, process finishes or 60 minutes elapse
                            } while (run && servoStatus == 1 && elapsedSpan.TotalMinutes < 60);

                            //completed successfully (not cancelled or timeout)
                            if(servoStatus == 0)
                            {
                                // wait here until the temperature is stable
                                WaitForTemperature(statusDelegate, step, ref run);
                                // Success is reported whatever WaitForTemperature ended on, since
                                // that method returns nothing.
                                msg = "";
                            }
                                // timeout or cancel
                            else if (!run)
                                msg = "User Cancelled";
                            else
                                msg = "Timeout waiting for process to complete";
                        }
                        else
                            msg = "Timeout waiting for process to start";
                    }
                }
                else
                    msg = "Error Connecting to HC Computer";

                // The cancel is sent whenever run is false at this point, so it also follows a
                // failed transaction or a start timeout.
                if (!run)
                {
                    iSerial.SendCommand(task + " -CancelProcess");
                }
            }
            else
                msg = "Serial Port Not Connected";

            // An empty string means the step succeeded; any other text describes why it did not.
            return msg;
        }

        /// <summary>
        /// Polls until the gap between actual and demand is at most 0.05, run is cleared, or 20
        /// minutes pass; ThermaTrack and Null skip the wait. Example: actual 25.03 and demand 25.00
        /// give a gap of 0.03, so the loop ends after its first one-second pass.
        /// </summary>
        public void WaitForTemperature(ScriptStatusDelegate statusDelegate, int step, ref bool run)
        {
            if(servo == servoType.Diode1 || servo == servoType.Diode2 || servo == servoType.Diode3 || servo == servoType.Diode4 || servo == servoType.SecondHarmonic
                || servo == servoType.ThirdHarmonic || servo == servoType.FourthHarmonic)
            {
                statusDelegate("Confirming " + servo.ToString() + " Temperature...", step, WaitingForNonStatus);
                string actual = "";
                string demand = "";
                // The three harmonic servos read shield, oven and second-oven temperatures rather
                // than a diode channel.
                switch (servo)
                {
                    case servoType.Diode1:
                        actual = "TEMPERATURE.DIODE_LASER_1_ACTUAL";
                        demand = "TEMPERATURE.DIODE_LASER_1_DEMAND";
                        break;
                    case servoType.Diode2:
                        actual = "TEMPERATURE.DIODE_LASER_2_ACTUAL";
                        demand = "TEMPERATURE.DIODE_LASER_2_DEMAND";
                        break;
                    case servoType.Diode3:
                        actual = "TEMPERATURE.DIODE_LASER_3_ACTUAL";
                        demand = "TEMPERATURE.DIODE_LASER_3_DEMAND";
                        break;
                    case servoType.Diode4:
                        actual = "TEMPERATURE.DIODE_LASER_4_ACTUAL";
                        demand = "TEMPERATURE.DIODE_LASER_4_DEMAND";
                        break;
                    case servoType.SecondHarmonic:
                        actual = "TEMPERATURE.SHIELD_ACTUAL";
                        demand = "TEMPERATURE.SHIELD_DEMAND";
                        break;
                    case servoType.ThirdHarmonic:
                        actual = "TEMPERATURE.OVEN_ACTUAL";
                        demand = "TEMPERATURE.OVEN_DEMAND";
                        break;
                    case servoType.FourthHarmonic:
                        actual = "TEMPERATURE.OVEN2_ACTUAL";
                        demand = "TEMPERATURE.OVEN2_DEMAND";
                        break;
                }
                float previousReading, currentReading;
                // start timer
                DateTime start;
                start = DateTime.Now;
                TimeSpan elapsed;

                do
                {
                    // previousReading holds the actual value and currentReading the demand value;
                    // both are read before the sleep, so every pass waits at least one second.
                    iSerial.GetParam(actual, out previousReading);
                    iSerial.GetParam(demand, out currentReading);
                    Thread.Sleep(1000);
                    elapsed = DateTime.Now - start;
                } while (run && Math.Abs(previousReading - currentReading) > .05 && elapsed.TotalMinutes < 20);
            }
        }

        /// <summary>
        /// edit this task
        /// </summary>
        public override bool Edit(Form parent)
        {
            // The dialog starts from the current servo, and the choice is copied back only when
            // the user confirms with OK.
            OptimizeScriptForm dlg = new OptimizeScriptForm(parent.Font);
            dlg.servo = servo;
            dlg.Icon = parent.Icon;
            dlg.StartPosition = FormStartPosition.CenterParent;
            if (dlg.ShowDialog(parent) == DialogResult.OK)
            {
                servo = dlg.servo;
                // True tells the caller the step was changed; Cancel leaves servo untouched and
                // returns false.
                return true;
            }
            return false;
        }

        /// <summary>
        /// save to a stream
        /// </summary>
        public override void Save(StreamWriter stream)
        {
            // ScriptRunner.LoadScript reads "Optimize<tab><servo>" with these servo names.
            stream.Write("Optimize\t");
            // Each case ends the line with its token; ThermaTrack is saved as "TTcommand" rather
            // than its enum name.
            switch(servo)
            {
                case servoType.ThermaTrack:
                    stream.WriteLine("TTcommand");
                    break;
                case servoType.Diode1:
                    stream.WriteLine("Diode1");
                    break;
                case servoType.Diode2:
                    stream.WriteLine("Diode2");
                    break;
                case servoType.Diode3:
                    stream.WriteLine("Diode3");
                    break;
                case servoType.Diode4:
                    stream.WriteLine("Diode4");
                    break;
                case servoType.SecondHarmonic:
                    stream.WriteLine("SHG");
                    break;
                case servoType.ThirdHarmonic:
                    stream.WriteLine("THG");
                    break;
                case servoType.FourthHarmonic:
                    stream.WriteLine("FHG");
                    break;
            }
        }

        /// <summary>
        /// With Null at -1, the other members count upward from ThermaTrack at 0 to FourthHarmonic
        /// at 7.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public enum servoType { Null = -1, ThermaTrack, Diode1, Diode2, Diode3, Diode4, SecondHarmonic, ThirdHarmonic, FourthHarmonic };
    }
}
