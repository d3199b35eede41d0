/*
 * Checks DataLogger against a laser process reached over a serial link, using the one LaserLink
 * fixture that every test in this class shares. Each test drives one path. One sends a typed
 * command from a TCP client through a command prompt to the laser. Another calls Transaction and
 * reads back the paramsList entry it updated. A third runs a script through the internal
 * ScriptRunner, built by reflection. State the tests change stays on the shared logger and the
 * laser for later tests, including pauseLog, paramsList and values set on the laser.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BaseGui;
using CommsLibrary;
using Xunit;

namespace Tests
{
    /// <summary>The logger's jobs against a laser on a serial link (one stand-in for the class).</summary>
    [Collection("Serial ports")]
    public class DataLoggerTests : IClassFixture<LaserLink>
    {
        /// <summary>
        /// Owned by the fixture, so one logger and one open port serve every test here.
        /// </summary>
        readonly DataLogger logger;

        public DataLoggerTests(LaserLink link)
        {
            logger = link.Logger;
            // xUnit builds a new instance for each test, so this check runs before every test and
            // fails it early if the fixture's port never opened.
            Assert.True(logger.iSerial.connected);
        }

        [Fact]
        public void TypedCommandReachesTheLaserThroughThePrompt()
        {
            // As DataLoggerTelnetServer joins it: a prompt opened on a client's network stream.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            // Port 0 lets the system pick a free port, which the client reads back from
            // LocalEndpoint.
            listener.Start();
            TcpClient user = new TcpClient("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
            DataLoggerCommandPrompt prompt = new DataLoggerCommandPrompt(logger, null);
            // The client's connect is already queued on the started listener, so AcceptTcpClient
            // returns at once with the server side of that connection.
            prompt.Open(listener.AcceptTcpClient().GetStream());
            listener.Stop();
            Stream s = user.GetStream();
            // A silent stream makes Read throw IOException after 500 ms, which ReadUntil swallows
            // and retries until its own deadline.
            s.ReadTimeout = 500;
            // The bytes spell ?SN and end with a carriage return (13), which closes the line for
            // the prompt.
            s.Write(new byte[] { (byte)'?', (byte)'S', (byte)'N', 13 }, 0, 4);
            Assert.Contains("SI-00042", LaserLink.ReadUntil(s, "SI-00042"));
            prompt.Close();
            user.Close();
        }

        [Fact]
        public void PromptKeepsItsOwnCommandsAndNeedsAConnectedLogger()
        {
            DataLoggerCommandPrompt prompt = new DataLoggerCommandPrompt(logger, null);
            string reply;
            // pauseLog counts pauses: "true" adds one and "false" takes one away. Measuring from
            // the current value keeps the test right whatever earlier tests left.
            int paused = logger.pauseLog;
            Assert.True(prompt.ProcessCommand("PAUSELOG true", CommandPrompt.Streaming.Serial, out reply));
            Assert.Equal(paused + 1, logger.pauseLog);
            // A value other than true or false yields "Invalid", and the next step shows the count
            // did not move.
            prompt.ProcessCommand("PAUSELOG yes", CommandPrompt.Streaming.Serial, out reply);
            Assert.Equal("Invalid", reply);
            prompt.ProcessCommand("PAUSELOG false", CommandPrompt.Streaming.Serial, out reply);
            Assert.Equal(paused, logger.pauseLog);

            // A fresh DataLogger has no open link, so a laser query is refused. PRINTXMLLOG is
            // answered by the prompt itself and still succeeds.
            DataLoggerCommandPrompt offline = new DataLoggerCommandPrompt(new DataLogger(), null);
            Assert.False(offline.ProcessCommand("?SN", CommandPrompt.Streaming.Serial, out reply));
            Assert.Equal("Data Logger not connected", reply);
            Assert.True(offline.ProcessCommand("PRINTXMLLOG", CommandPrompt.Streaming.Serial, out reply));
        }

        [Fact]
        public void TransactionKeepsTheLatestValueTheLaserGave()
        {
            // The -1 values show whether Transaction wrote the field. watts starts with no data.
            LogData power = new LogData { param = "P", data = -1 }, status = new LogData { param = "ST", data = -1 },
                watts = new LogData { param = "VW" };
            logger.paramsList = new NewData();
            foreach (LogData d in new[] { power, status, watts }) logger.paramsList.AddLast(d);
            string reply;
            // A numeric reply is parsed with the invariant culture, stored in data and marked
            // valid.
            Assert.True(logger.Transaction("?P", out reply));
            Assert.True(power.dataValid);
            Assert.Equal(float.Parse(reply, System.Globalization.CultureInfo.InvariantCulture), power.data);
            Assert.True(logger.Transaction("?ST", out reply));
            // A non-numeric reply lands in text only, with dataValid false and the old -1 left in
            // data.
            Assert.Equal("Starting", status.text);
            Assert.False(status.dataValid);
            Assert.Equal(-1, status.data);
            // A setting command also updates the matching entry, here giving VW text "750" and
            // data 750.
            Assert.True(logger.Transaction("VW=750", out reply));
            Assert.Equal("750", watts.text);
            Assert.Equal(750, watts.data);
        }

        [Fact]
        public void LongJobExtendsTheMutexTimeoutAndRestoresIt()
        {
            int before = logger.iSerial.MutexTimeout, oldTimeout, oldHeartbeat;
            // The previous timeout and heartbeat come back through the out parameters so the
            // restore can put them back.
            logger.ExtendMutexTimout(before + 30000, out oldTimeout, out oldHeartbeat);
            Assert.Equal(before + 30000, logger.iSerial.MutexTimeout);
            logger.RestoreMutexTimeout(oldTimeout, oldHeartbeat);
            Assert.Equal(before, logger.iSerial.MutexTimeout);
            logger.RestoreMutexTimeout(-1, -1);     // what ExtendMutexTimout gives when it cannot claim the link
            Assert.Equal(before, logger.iSerial.MutexTimeout);
        }

        [Fact]
        public void LaserAccessLevelIsReadFromTheLaser()
        {
            string reply;
            AccessLevel level;
            // A laser without ACSTR falls back to the HP-AF flag.
            logger.Transaction("HP-AF=1", out reply);
            Assert.True(logger.ReadLaserAccess(out level));
            Assert.Equal(AccessLevel.Service, level);
            // HP-AF is still 1 here, yet the level changes once ACSTR answers, so ACSTR wins when
            // the laser gives it.
            logger.Transaction("ACSTR=Access Production Accepted", out reply);
            Assert.True(logger.ReadLaserAccess(out level));
            Assert.Equal(AccessLevel.Production, level);
        }

        [Fact]
        public void ScriptRunsItsStepsOnTheLaser()
        {
            string dir = Path.Combine(Path.GetTempPath(), "script" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "test.txt");
            // Fields are tab-separated. After the header and log folder, the steps run in order as
            // step 0 (VW=321), step 1 (Delay 0) and step 2 (?VW).
            File.WriteAllLines(file, new[] { "SabreScriptVersion2\t2", "LogFileName\t" + dir,
                "Serial\tVW=321", "Delay\t0", "Serial\t?VW" });
            Dictionary<int, string> results = new Dictionary<int, string>();
            int passes = 0;
            ManualResetEvent done = new ManualResetEvent(false);
            ScriptStatusDelegate status = (text, step, result) =>
            {
                // Only the last non-empty result per step index is kept. Status text "Ready" marks
                // the end of the run.
                if (step >= 0 && result != "") results[step] = result;
                if (text == "Ready") done.Set();
            };
            ScriptLoopCountDelegate loop = text => { if (text != "") passes++; };
            // ScriptRunner (ScriptForm.cs) is internal; the Script screen builds it just so.
            Type runnerType = typeof(DataLogger).Assembly.GetType("ScriptRunner");
            // The arguments follow the runner constructor's order: link, prompt, status callback,
            // loop callback.
            object runner = Activator.CreateInstance(runnerType, logger.iSerial, new DataLoggerCommandPrompt(logger, null), status, loop);
            runnerType.GetMethod("LoadScript").Invoke(runner, new object[] { file });
            runnerType.GetMethod("Start").Invoke(runner, null);

            Assert.True(done.WaitOne(20000));
            Assert.Equal(2, passes);
            Assert.Equal("Success", results[0]);
            Assert.Equal("Complete", results[1]);
            Assert.Equal("321", results[2]);
            // The log lies where the runner puts it: LogFileName / script name / SN_<Socket Number>_<time>.txt
            string log = "";
            // Polls up to 50 times 100 ms (5 s), because the log may still be open or incomplete.
            // An IOException means try again.
            for (int i = 0; i < 50 && !log.Contains("Test completed"); i++, Thread.Sleep(100))
                try { log = File.ReadAllText(Directory.GetFiles(dir, "SN_*.txt", SearchOption.AllDirectories)[0]); }
                catch (IOException) { }
            Assert.Contains("; VW=321; Success", log);
            Directory.Delete(dir, true);
        }
    }
}
