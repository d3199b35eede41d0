using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BaseGui;
using ChameleonGui;
using DraveLia;
using HarmonicsGui;
using NorreVex;
using PtarmiganGui;
using TaliskerGui;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A laser on a pty pair: it echoes each line, answers a query from its table ("?NAME value",
    /// "0" for any other), answers an empty line with its prompt while PROMPT=1, and keeps every line.
    /// </summary>
    public class LineLaser : IDisposable
    {
        readonly PtyPair pty = new PtyPair();
        readonly ConcurrentQueue<string> received = new ConcurrentQueue<string>();
        public readonly DataLogger Logger = new DataLogger();

        protected LineLaser(string prompt, params string[] answers)
        {
            Dictionary<string, string> table = answers.ToDictionary(a => a.Split(' ')[0], a => a.Split(' ')[1]);
            bool promptOn = false;
            pty.Serve(line =>
            {
                received.Enqueue(line);
                if (line.StartsWith("PROMPT=")) promptOn = line == "PROMPT=1";
                if (line == "") return (promptOn ? prompt : "") + "\r\n";
                string value;
                if (!table.TryGetValue(line, out value) && line.StartsWith("?")) value = "0";
                return line + (value == null ? "" : " " + value) + "\r\n";
            });
            Logger.serialPort.PortName = pty.Host;
            Logger.serialPort.BaudRate = 19200;
            Logger.serialPort.Open();
        }

        /// <summary>Asserts the laser got one line since the last Take: command then a number equal to value.</summary>
        public void AssertSent(string command, decimal value)
        {
            string sent = Assert.Single(Take());
            Assert.StartsWith(command, sent);
            Assert.Equal(value, decimal.Parse(sent.Substring(command.Length)));     // formatted in the current culture
        }

        /// <summary>The lines the laser got since the last call.</summary>
        public string[] Take()
        {
            List<string> lines = new List<string>();
            string line;
            while (received.TryDequeue(out line)) lines.Add(line);
            return lines.ToArray();
        }

        public void Dispose()
        {
            Logger.serialPort.Close();
            pty.Dispose();
        }
    }

    public sealed class PtarmiganLaser : LineLaser { public PtarmiganLaser() : base("", "?SV 4.10,1.00") { } }
    public sealed class TaliskerHarmonicsLaser : LineLaser { public TaliskerHarmonicsLaser() : base("TALISKER>", "?XPOS 120", "?YPOS 340") { } }
    public sealed class GrouseLaser : LineLaser { public GrouseLaser() : base("GROUSE>") { } }

    static class Bench
    {
        /// <summary>Shows the control in a plain form, as its tab in the program's main window.</summary>
        public static Form Host(Control control)
        {
            Form form = new Form();
            form.Controls.Add(control);
            form.Show();
            return form;
        }

        public static T Find<T>(Control control, string name) where T : Control
        {
            return (T)control.Controls.Find(name, true)[0];
        }

        /// <summary>Raises the event a user's click or combo choice raises (On&lt;name&gt;).</summary>
        public static void Raise(Control control, string onEvent)
        {
            control.GetType().GetMethod(onEvent, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }
    }

    /// <summary>PtarmiganGui's Settings tab (PtarmiganControl), logger set as PtarmiganGuiForm_Load sets it.</summary>
    [Collection("Serial ports")]
    public class PtarmiganControlTests : IClassFixture<PtarmiganLaser>
    {
        readonly PtarmiganLaser laser;
        public PtarmiganControlTests(PtarmiganLaser laser) { this.laser = laser; }

        [Fact]
        public void TemperatureTargetEditGoesOutInHundredthsAndReadingsAreNotSentBack()
        {
            PtarmiganControl control = new PtarmiganControl { logger = laser.Logger };
            using (Bench.Host(control))
            {
                laser.Take();
                control.LBO1Target = 25.5m;     // the laser's reading, as the main window shows it
                Assert.Empty(laser.Take());
                Bench.Find<NumericUpDown>(control, "LD1_Temp_Target_numericUpDown").Value = 30.25m;
                laser.AssertSent("DL1T=", 3025m);
            }
        }

        [Fact]
        public void LightLoopSetPointGoesAsTypedToSeedFirmwareFromVersion4()
        {
            PtarmiganControl control = new PtarmiganControl { logger = laser.Logger };
            using (Bench.Host(control))     // Load reads ?SV: 4.10 (before 4 it would send a count, x21845)
            {
                laser.Take();
                Bench.Find<NumericUpDown>(control, "LL_SP_numericUpDown").Value = 1.5m;
                laser.AssertSent("LLSP=", 1.5m);
            }
        }

        [Fact]
        public void SwitchingFromLightLoopToCurrentLoopSendsOneMode()
        {
            PtarmiganControl control = new PtarmiganControl { logger = laser.Logger };
            using (Bench.Host(control))
            {
                control.ToggleControls(true);
                control.OperatingMode = 2;      // the laser reports fixed light loop
                laser.Take();
                Bench.Find<RadioButton>(control, "FixedCL_radioButton").Checked = true;
                Assert.Equal(new[] { "MODE=3" }, laser.Take());
            }
        }
    }

    /// <summary>HarmonicsGui's Settings tab (HarmonicsControl), joined as HarmonicsGuiForm joins it.</summary>
    [Collection("Serial ports")]
    public class HarmonicsControlTests : IClassFixture<TaliskerHarmonicsLaser>
    {
        readonly TaliskerHarmonicsLaser laser;
        public HarmonicsControlTests(TaliskerHarmonicsLaser laser) { this.laser = laser; }

        [Fact]
        public void ConnectingThroughATaliskerClosesBothServosAndPrefixesEdits()
        {
            HarmonicsControl control = new HarmonicsControl { logger = laser.Logger };
            using (Bench.Host(control))
            {
                laser.Take();
                control.OnConnection(true, laser.Logger.serialPort.PortName, 19200);   // the logger's connectionEvent
                Assert.Equal(new[] { "HARM:SERVO2=1", "HARM:SERVO1=1" }, laser.Take());
                Bench.Find<NumericUpDown>(control, "LBO1_Target_numericUpDown").Value = 45m;
                laser.AssertSent("HARM:LBO1T=", 45m);
                Bench.Raise(Bench.Find<CheckBox>(control, "Cooldown_checkBox"), "OnClick");
                Assert.Equal(new[] { "HARM:COOL=0" }, laser.Take());
            }
        }

        [Fact]
        public void OpenLoopOpensTheServoAndSendsTheDrive()
        {
            HarmonicsControl control = new HarmonicsControl { logger = laser.Logger };
            using (Bench.Host(control))
            {
                CheckBox openLoop = Bench.Find<CheckBox>(control, "Enable_OpenLoop_01_checkBox");
                NumericUpDown drive = Bench.Find<NumericUpDown>(control, "LBO1_DAC_numericUpDown");
                laser.Take();
                openLoop.Checked = true;        // the laser answers ?COOL 0: not cooling
                Assert.Equal(new[] { "?COOL", "SERVO1=0", "DRIVE1=0" }, laser.Take());
                Assert.True(drive.Enabled);
                drive.Value = 1200;
                Assert.Equal(new[] { "DRIVE1=1200" }, laser.Take());
                openLoop.Checked = false;
                Assert.Equal(new[] { "?COOL", "SERVO1=1" }, laser.Take());
                Assert.False(drive.Enabled);
            }
        }

        [Fact]
        public void StepperBoxReadsThePositionOnEntryAndMovesOnlyOnEdit()
        {
            HarmonicsControl control = new HarmonicsControl { logger = laser.Logger };
            using (Bench.Host(control))
            {
                NumericUpDown x = Bench.Find<NumericUpDown>(control, "Stepper1_XPos_numericUpDown");
                laser.Take();
                Bench.Raise(x, "OnEnter");      // the user clicks into the X box
                Assert.Equal(new[] { "?XPOS", "?YPOS" }, laser.Take());
                Assert.Equal(120, x.Value);
                x.Value = 150;
                Assert.Equal(new[] { "MOVEX=150" }, laser.Take());
            }
        }

        [Fact]
        public void CooldownEndClosesTheServosAndTickingItLocksOpenLoop()
        {
            HarmonicsControl control = new HarmonicsControl { logger = laser.Logger };
            using (Bench.Host(control))
            {
                GroupBox openLoop = Bench.Find<GroupBox>(control, "Openloop_01_groupBox");
                laser.Take();
                control.Cooldown = false;       // the laser's COOL 0 (the box starts ticked)
                Assert.Equal(new[] { "SERVO1=1", "SERVO2=1" }, laser.Take());
                Bench.Raise(Bench.Find<CheckBox>(control, "Cooldown_checkBox"), "OnClick");
                Assert.Equal(new[] { "COOL=1" }, laser.Take());
                Assert.False(openLoop.Enabled);
            }
        }
    }

    /// <summary>NorreVex's Pump Source tab (QualeZaControl and its PID panels), logger set as NorreVexForm's Load sets it.</summary>
    [Collection("Serial ports")]
    public class QualeZaControlTests : IClassFixture<GrouseLaser>
    {
        readonly GrouseLaser laser;
        public QualeZaControlTests(GrouseLaser laser) { this.laser = laser; }

        [Fact]
        public void LightLoopSetPointGoesToTheSelectedModule()
        {
            QualeZaControl control = new QualeZaControl { logger = laser.Logger };
            int switches = 0;
            control.moduleSwitchEvent += list => switches++;    // NorreVexForm replays the readings here
            using (Bench.Host(control))
            {
                Bench.Find<Button>(control, "PreAmp2_button").PerformClick();
                Assert.Equal(1, switches);
                laser.Take();
                control.LightLoopSetpoint = 2m;
                control.CurrentSetpoint = 400m;
                control.CurrentMax = 200m;      // a lower maximum clamps the setpoint on screen only
                Assert.Empty(laser.Take());
                Bench.Find<NumericUpDown>(control, "LightLoop_Setpoint_numericUpDown").Value = 1.25m;
                laser.AssertSent("LLSP:3=", 1.25m);
            }
        }

        [Fact]
        public void PidEditOnTheLightLoopPanelGoesToTheSelectedModule()
        {
            QualeZaControl control = new QualeZaControl { logger = laser.Logger };
            using (Bench.Host(control))
            {
                Bench.Find<Button>(control, "PowerAmp_button").PerformClick();
                laser.Take();
                control.LightLoopProportional = 1m;
                Assert.Empty(laser.Take());
                Control panel = Bench.Find<QualeZaPIDControl>(control, "QualeZaLightLoop_PIDControl");
                Bench.Find<NumericUpDown>(panel, "Proportional_numericUpDown").Value = 2.5m;
                laser.AssertSent("LLP:4=", 2.5m);
            }
        }

        [Fact]
        public void ModeChoiceSendsTheModulesLoop()
        {
            QualeZaControl control = new QualeZaControl { logger = laser.Logger };
            using (Bench.Host(control))
            {
                ComboBox mode = Bench.Find<ComboBox>(control, "Mode_comboBox");
                laser.Take();
                mode.SelectedIndex = 1;         // LightLoop (index 0, CurrentLoop, goes as 1)
                Bench.Raise(mode, "OnSelectionChangeCommitted");
                Assert.Equal(new[] { "MODE:1=2" }, laser.Take());
            }
        }
    }

    /// <summary>TaliskerGui's top panel (TopPanelControl): its polling loop on the logger's link.</summary>
    [Collection("Serial ports")]
    public class TopPanelControlTests : IClassFixture<TaliskerHarmonicsLaser>
    {
        readonly TaliskerHarmonicsLaser laser;
        public TopPanelControlTests(TaliskerHarmonicsLaser laser) { this.laser = laser; }

        [Fact]
        public void PanelPollsTheLaserUntilStopReturns()
        {
            TopPanelControl panel = new TopPanelControl();
            using (Bench.Host(panel))
            {
                laser.Logger.logThreadRunning = true;
                laser.Take();
                panel.StartThread(laser.Logger);
                List<string> polled = new List<string>();
                for (int i = 0; i < 500 && !polled.Contains("?ATT"); i++, Thread.Sleep(10))
                {
                    Application.DoEvents();
                    polled.AddRange(laser.Take());
                }
                Assert.Equal(new[] { "?ENERGYE", "?PPDOUT", "?RR", "?EXTRR", "?AOMMODE", "?STATE", "?seedf", "?HARM:MODE", "?ATT" }, polled);
                panel.StopThread();
                Assert.True(panel.threadStopped);   // the caller may close the link now
                laser.Logger.logThreadRunning = false;
            }
        }
    }

    /// <summary>The settings dialog's IP tab (DhcpControl), on the logger's link as SettingsForm hands it on.</summary>
    [Collection("Serial ports")]
    public class DhcpControlTests : IClassFixture<GrouseLaser>
    {
        readonly GrouseLaser laser;
        public DhcpControlTests(GrouseLaser laser) { this.laser = laser; }

        [Fact]
        public void StaticAddressGoesOutWithBothDnsServers()
        {
            DhcpControl control = new DhcpControl { iSerial = laser.Logger.iSerial };
            using (Bench.Host(control))
            {
                Bench.Find<TextBox>(control, "staticGrpIp").Text = "127.0.0.5";     // on this machine's loopback network
                Bench.Find<TextBox>(control, "staticGrpSubnet").Text = "255.0.0.0";
                Bench.Find<TextBox>(control, "staticGrpDns1").Text = "127.0.0.1";
                Bench.Find<TextBox>(control, "staticGrpDns2").Text = "127.0.0.2";
                laser.Take();
                bool reconnect;
                string address;
                Assert.True(control.Apply(out reconnect, out address));
                Assert.Contains("@B3@127.0.0.1,127.0.0.2", laser.Take());
                Assert.Equal("127.0.0.5", address);
            }
        }
    }

    /// <summary>ChameleonGui's EEPROM tab (EEPROMControl), on the logger its Load takes from EEPROMControl.log.</summary>
    [Collection("Serial ports")]
    public class EEPROMControlTests : IClassFixture<GrouseLaser>
    {
        readonly GrouseLaser laser;
        public EEPROMControlTests(GrouseLaser laser) { this.laser = laser; }

        [Fact]
        public void FileWithoutTheTableHeadersFillsNoTableRowsFromItsStart()
        {
            string file = Path.GetTempFileName();
            // A saved file's first lines, cut before the calibration and precomp headers.
            File.WriteAllLines(file, new[] { "Eprom data from Chameleon 0 saved on today", "Tuning points\t3", "", "" });
            EEPROMControl.log = laser.Logger;
            EEPROMControl control = new EEPROMControl { ChameleonSubModel = 1 };   // a Vision: 10 precomp rows
            using (Bench.Host(control))     // Load reads the tables from the laser
            {
                EventHandler pick = null;   // the user picks the file in the Open dialog
                pick = (s, e) =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Open");
                    if (dialog == null) return;
                    Application.Idle -= pick;
                    dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                    dialog.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
                };
                Application.Idle += pick;
                Bench.Find<Button>(control, "Open_button").PerformClick();
                File.Delete(file);
                Assert.Equal("3", Bench.Find<ListView>(control, "MainParamView").Items.Cast<ListViewItem>().Single(r => r.Text == "Tuning points").SubItems[1].Text);
                Assert.Empty(Bench.Find<ListView>(control, "CalibrationParamView").Items);
                ListView precomp = Bench.Find<ListView>(control, "PreCompView");
                Assert.Equal(10, precomp.Items.Count);
                Assert.All(precomp.Items.Cast<ListViewItem>(), r => Assert.Equal("", r.SubItems[1].Text));
            }
        }
    }

    /// <summary>DraveLia's time graph (TimeGraphControl), as the logger's graph windows draw it.</summary>
    [Collection("Serial ports")]    // run beside the other WinForms tests, it stalls CurveTableTests' message loop under Mono
    public class TimeGraphControlTests
    {
        [Fact]
        public void YearFirstDatePatternGivesMonthAndDayTickLabels()
        {
            CultureInfo before = Thread.CurrentThread.CurrentCulture;
            CultureInfo yearFirst = CultureInfo.GetCultureInfo("sv-SE"), monthFirst = (CultureInfo)yearFirst.Clone();
            monthFirst.DateTimeFormat.ShortDatePattern = "MM-dd-yyyy";
            Func<CultureInfo, byte[]> draw = culture =>
            {
                Thread.CurrentThread.CurrentCulture = culture;      // the graph takes its date pattern when made
                TimeGraphControl graph = new TimeGraphControl();
                graph.SetArea(new DateTime(2003, 3, 3, 9, 0, 0), new DateTime(2003, 3, 3, 15, 0, 0));
                MemoryStream image = new MemoryStream();
                graph.ToStream(image, 600, 300, ImageFormat.Bmp);
                return image.ToArray();
            };
            try
            {
                // On 3 March 2003 "yy-MM-dd" and "MM-dd-yy" both write the last tick's full date as 03-03-03,
                // so the two graphs match only if the other ticks show month and day alike.
                Assert.Equal(draw(monthFirst), draw(yearFirst));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = before;
            }
        }
    }
}
