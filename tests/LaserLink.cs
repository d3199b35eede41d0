/*
 * Starts the LaserStandIn program under mono on a new pty path and opens the DataLogger's serial
 * port on that path. Dispose closes the port, ends the process and removes the path. ReadUntil is
 * a shared helper that collects text from a stream until it sees a marker or 10 s pass.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using BaseGui;

namespace Tests
{
    /// <summary>
    /// A DataLogger whose serial link is open on the laser stand-in (stubs/LaserStandIn, run with
    /// --pty), opened as the connection cycle does it: serialPort.PortName, then Open.
    /// </summary>
    public sealed class LaserLink : IDisposable
    {
        readonly Process standIn;
        public readonly DataLogger Logger = new DataLogger();

        public LaserLink()
        {
            // Binding port 0 and stopping again finds a port that is free just now, which the
            // process is then told to use.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            string pty = Path.Combine(Path.GetTempPath(), "laser" + Guid.NewGuid().ToString("N"));
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LaserStandIn.exe");
            // Standard input is redirected so Dispose can close it as a signal to exit.
            standIn = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + port + " --pty " + pty + " --quiet --seconds 300")
                { UseShellExecute = false, RedirectStandardInput = true });
            // Waits up to 100 times 100 ms (10 s) for the process to create the pty path, then
            // carries on either way.
            for (int i = 0; i < 100 && !File.Exists(pty); i++)
                Thread.Sleep(100);
            Logger.serialPort.PortName = pty;
            Logger.serialPort.BaudRate = 19200;
            Logger.serialPort.Open();
        }

        /// <summary>Reads the stream until text has come (or 10 s have passed); returns what came.</summary>
        public static string ReadUntil(Stream stream, string text)
        {
            StringBuilder got = new StringBuilder();
            DateTime end = DateTime.Now.AddSeconds(10);
            byte[] b = new byte[256];
            // Read timeouts throw IOException, which is ignored so the loop keeps trying until the
            // text appears or the deadline passes. Partial text is returned either way.
            while (!got.ToString().Contains(text) && DateTime.Now < end)
            {
                try { got.Append(Encoding.ASCII.GetString(b, 0, stream.Read(b, 0, b.Length))); }
                catch (IOException) { }
            }
            return got.ToString();
        }

        public void Dispose()
        {
            Logger.serialPort.Close();
            standIn.StandardInput.Close();
            // After 5 s without exiting, the process is killed so the fixture never hangs.
            if (!standIn.WaitForExit(5000))
                standIn.Kill();
            File.Delete(Logger.serialPort.PortName);
        }
    }
}
