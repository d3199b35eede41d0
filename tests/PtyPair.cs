using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Tests
{
    /// <summary>
    /// Two linked pseudo-terminals made by socat: the program opens Host as its serial port, the
    /// test plays the device on Device.
    /// </summary>
    public sealed class PtyPair : IDisposable
    {
        readonly Process socat;
        public readonly string Host, Device;

        public PtyPair()
        {
            string dir = Path.Combine(Path.GetTempPath(), "pty" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Host = Path.Combine(dir, "host");
            Device = Path.Combine(dir, "device");
            socat = Process.Start(new ProcessStartInfo("socat",
                "pty,raw,echo=0,link=" + Host + " pty,raw,echo=0,link=" + Device) { UseShellExecute = false });
            for (int i = 0; i < 50 && !(File.Exists(Host) && File.Exists(Device)); i++)
                Thread.Sleep(100);
        }

        /// <summary>Answers each line the host sends with answer(line) until the pair is closed.</summary>
        public Thread Serve(Func<string, string> answer)
        {
            Thread t = new Thread(() =>
            {
                try
                {
                    using (FileStream s = new FileStream(Device, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1))
                    {
                        string line = "";
                        int b;
                        while ((b = s.ReadByte()) >= 0)
                        {
                            if (b == '\n') continue;
                            if (b != '\r') { line += (char)b; continue; }
                            byte[] reply = System.Text.Encoding.ASCII.GetBytes(answer(line));
                            s.Write(reply, 0, reply.Length);
                            s.Flush();
                            line = "";
                        }
                    }
                }
                catch (IOException) { }
            }) { IsBackground = true };
            t.Start();
            return t;
        }

        public void Dispose()
        {
            try { socat.Kill(); } catch (InvalidOperationException) { }
        }
    }
}
