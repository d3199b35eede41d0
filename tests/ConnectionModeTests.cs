using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BaseGui;
using CommsLibrary;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The logger's links other than its serial port (DataLoggerTests covers that one), each set up
    /// as the connect cycle (DataLogger.Connection.cs) or DataLogger.OpenPowerMeter sets it up and opened on
    /// a stand-in the test starts.
    /// </summary>
    [Collection("Serial ports")]
    public class ConnectionModeTests
    {
        [Fact]
        public void XmlEthernetLinkReadsTheLaser()
        {
            using (StandIn laser = new StandIn(""))
            {
                DataLogger logger = new DataLogger();
                logger.IPAddress = "127.0.0.1";
                // As the cycle does for XmlEthernet. XmlPort's TCP port (23) is read from no setting:
                // the test points the public field at the stand-in.
                logger.xmlPort.IPAddress = logger.IPAddress;
                logger.xmlPort.port = laser.Port;
                ISerial link = logger.xmlPort;
                link.Open();
                Assert.True(link.connected);
                Assert.Equal("Chameleon>", link.promptText);
                string sn;
                Assert.True(link.GetParam("?SN", out sn));
                Assert.Equal("SI-00042", sn);
                link.Close();
                Assert.False(link.connected);
            }
        }

        [Fact]
        public void PowerMeterOpensOnItsPortAndReadsPower()
        {
            using (StandIn meter = new StandIn("--meter"))
            {
                DataLogger logger = new DataLogger();
                bool told = false;
                logger.powerMeterConnectionEvent += (connected, failed) => told = connected;
                logger.powerMeterPort = meter.Pty;
                logger.powerMeterType = DraveLia.PowerMeter.types.FieldMaster;
                logger.OpenPowerMeter();
                Assert.True(logger.powerMeter.connected);
                Assert.True(told);
                Assert.Equal("Stand-in Power Meter,SIM-1,1.0", logger.powerMeter.id);
                float power;
                Assert.True(logger.powerMeter.ReadPower(out power));
                Assert.InRange(power, 1.4f, 1.6f);
                logger.ClosePowerMeter();
                Assert.False(logger.powerMeter.IsOpen);
                Assert.False(told);
            }
        }

        /// <summary>The laser stand-in (or with "--meter" the power meter) on a free TCP port and a pty.</summary>
        sealed class StandIn : IDisposable
        {
            readonly Process process;
            public readonly int Port;
            public readonly string Pty = Path.Combine(Path.GetTempPath(), "standin" + Guid.NewGuid().ToString("N"));

            public StandIn(string options)
            {
                TcpListener free = new TcpListener(IPAddress.Loopback, 0);
                free.Start();
                Port = ((IPEndPoint)free.LocalEndpoint).Port;
                free.Stop();
                string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LaserStandIn.exe");
                process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + Port + " " + options + " --pty " + Pty + " --quiet --seconds 120")
                    { UseShellExecute = false, RedirectStandardInput = true });
                for (int i = 0; i < 100 && !File.Exists(Pty); i++)
                    Thread.Sleep(100);
            }

            public void Dispose()
            {
                process.StandardInput.Close();
                if (!process.WaitForExit(5000))
                    process.Kill();
                File.Delete(Pty);   // socat, killed by the stand-in, leaves its link behind
            }
        }
    }
}
