using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BaseGui;
using ChameleonGui;
using IxdeTor;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A laser on a pty pair holding dispersion curves: point p of curve c is 800 + 10p nm with
    /// GDD 1000 + 100p + c (curves 7 and 8 are out of order); curve 2 is the active one and curve 9 is BLANK. (The laser stand-in cannot answer the rows'
    /// "?CURVEPT:c=p": it keeps a set NAME:n=value under NAME:n.) Every line it gets is kept.
    /// </summary>
    public sealed class CurveLaser : IDisposable
    {
        readonly PtyPair pty = new PtyPair();
        public readonly DataLogger Logger = new DataLogger();
        public readonly ConcurrentQueue<string> Received = new ConcurrentQueue<string>();

        public CurveLaser()
        {
            pty.Serve(line =>
            {
                Received.Enqueue(line);
                string value = Answer(line);
                return line + (value == null ? "" : " " + value) + "\r\n";
            });
            Logger.serialPort.PortName = pty.Host;
            Logger.serialPort.BaudRate = 19200;
            Logger.serialPort.Open();
        }

        static string Answer(string line)
        {
            if (line.StartsWith("?CURVEPT:"))
            {
                string[] cp = line.Substring(9).Split('=');
                int c = int.Parse(cp[0]), p = int.Parse(cp[1]);
                if (c == 7)     // falling, last two points unset
                    return p < 10 ? (1000 - 10 * p) + " " + (1007 + 100 * p) : "0 0";
                if (c == 8)     // points 4 and 5 at one wavelength
                    return (p == 5 ? 840 : 800 + 10 * p) + " " + (1008 + 100 * p);
                return (800 + 10 * p) + " " + (1000 + 100 * p + c);
            }
            if (line == "?CURVEN:9") return "BLANK";
            if (line.StartsWith("?CURVEN:")) return "CURVE" + line.Substring(8);
            if (line.StartsWith("?GDDMAX:")) return "50000";
            switch (line)
            {
                case "?C": return "1";
                case "?GDDCURVE": return "2";
                case "?GDDCURVEN": return "CURVE2";
                case "?CURVESAVED": return "0";
            }
            return null;
        }

        public void Dispose()
        {
            Logger.serialPort.Close();
            pty.Dispose();
        }
    }

    /// <summary>The dispersion-curve table as ChameleonGui's Curves tab drives it.</summary>
    [Collection("Serial ports")]
    public class CurveTableTests : IClassFixture<CurveLaser>, IDisposable
    {
        readonly CurveLaser laser;
        readonly SynchronizationContext before = SynchronizationContext.Current;

        public CurveTableTests(CurveLaser laser)
        {
            this.laser = laser;
            Assert.True(laser.Logger.iSerial.connected);
            // The rows' reads report back through the message loop, as under Application.Run.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        }

        public void Dispose()
        {
            SynchronizationContext.SetSynchronizationContext(before);
        }

        /// <summary>Runs the message loop until the table reports DataReady (at most 20 s).</summary>
        static void WaitForData(CurveTableControl table, Action start)
        {
            bool ready = false;
            table.DataReady += (s, e) => ready = true;
            start();
            for (DateTime end = DateTime.Now.AddSeconds(20); !ready && DateTime.Now < end; Thread.Sleep(10))
                Application.DoEvents();
            Assert.True(ready);
        }

        [Fact]
        public void CurvesTabShowsTheActiveCurveFromTheLaser()
        {
            CurvesControl curves = new CurvesControl { logger = laser.Logger };
            CurveTableControl table = (CurveTableControl)curves.Controls.Find("Dispersion_curveTableControl", true)[0];
            using (Form form = new Form())
            {
                form.Controls.Add(curves);
                WaitForData(table, form.Show);
                Assert.Equal(Enumerable.Range(0, 12).Select(p => 800.0 + 10 * p), table.x_axis);
                Assert.Equal(Enumerable.Range(0, 12).Select(p => 1002.0 + 100 * p), table.y_axis);
            }
        }

        [Fact]
        public void SavedCurveFileRestoresItsPointsToTheLaser()
        {
            // As the Curves tab's Save and Restore buttons (behind file dialogs) use the table.
            string file = Path.GetTempFileName();
            try
            {
                CurveTableControl saved = new CurveTableControl { CurvePoints = 12, DynamicUpdate = false, reference = laser.Logger, CurveNumber = 2 };
                WaitForData(saved, saved.ForceHardwareRetrieve);
                using (StreamWriter writer = new StreamWriter(file))
                {
                    writer.WriteLine("MYCURVE");
                    writer.WriteLine("Point\tWavelength\tGDD\t");
                    saved.ForceFileUpdate(writer);
                }

                CurveTableControl restored = new CurveTableControl { CurvePoints = 12, DynamicUpdate = false, reference = laser.Logger, CurveNumber = 5 };
                restored.RegenerateTable();
                using (StreamReader reader = new StreamReader(file))
                {
                    reader.ReadLine();
                    restored.ForceFileRetrieve(reader);
                }
                string line;
                while (laser.Received.TryDequeue(out line)) { }
                restored.ForceHardwareUpdate();
                string[] sent = laser.Received.ToArray();
                for (int p = 0; p < 12; p++)
                    Assert.Contains("SETCURVEPT:5=" + p + ":" + (800 + 10 * p) + ":" + (1002 + 100 * p), sent);
                saved.Dispose();
                restored.Dispose();
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void SentCurveGoesInWavelengthOrderAndRepeatsAreRefused()
        {
            // As the Curves tab's Save (send) button: ReOrderRows(1), then ForceHardwareUpdate if it agrees.
            CurveTableControl table = new CurveTableControl { CurvePoints = 12, DynamicUpdate = false, reference = laser.Logger, CurveNumber = 7 };
            WaitForData(table, table.ForceHardwareRetrieve);
            Assert.True(table.ReOrderRows(1));
            string line;
            while (laser.Received.TryDequeue(out line)) { }
            table.ForceHardwareUpdate();
            string[] sent = laser.Received.ToArray();
            for (int p = 0; p < 10; p++)
                Assert.Contains("SETCURVEPT:7=" + p + ":" + (910 + 10 * p) + ":" + (1907 - 100 * p), sent);
            Assert.Contains("SETCURVEPT:7=11:0:0", sent);

            table.CurveNumber = 8;
            WaitForData(table, table.ForceHardwareRetrieve);
            double[] before = (double[])table.x_axis.Clone();
            Assert.False(table.ReOrderRows(1));
            Assert.Equal(before, table.x_axis);
            table.Dispose();
        }

        [Fact]
        public void CancelledNameDialogLeavesListAndLaserOnTheSameCurve()
        {
            CurvesControl curves = new CurvesControl { logger = laser.Logger };
            ListBox list = (ListBox)curves.Controls.Find("lstBoxCurves", true)[0];
            Button rename = (Button)curves.Controls.Find("btnNewCurve", true)[0];
            // Cancels the modal curve name dialog as soon as it is open.
            using (System.Windows.Forms.Timer cancel = new System.Windows.Forms.Timer { Interval = 100 })
            using (Form form = new Form())
            {
                cancel.Tick += (s, e) =>
                {
                    foreach (Form open in Application.OpenForms.OfType<CurveNameForm>().ToArray())
                        open.DialogResult = DialogResult.Cancel;
                };
                form.Controls.Add(curves);
                form.Show();
                cancel.Start();
                string line;

                // A cancelled rename keeps curve 4 selected and on the laser.
                list.SelectedIndex = 5;
                while (laser.Received.TryDequeue(out line)) { }
                rename.PerformClick();
                Assert.Equal(5, list.SelectedIndex);
                Assert.DoesNotContain(laser.Received, l => l.StartsWith("GDDCURVE="));

                // From MANUAL, a cancelled name for BLANK curve 9 goes back to MANUAL, list and laser.
                list.SelectedIndex = 0;
                while (laser.Received.TryDequeue(out line)) { }
                list.SelectedIndex = 10;
                Assert.Equal(0, list.SelectedIndex);
                Assert.Equal("GDDCURVE=MANUAL", laser.Received.Last(l => l.StartsWith("GDDCURVE=")));
            }
        }
    }
}
