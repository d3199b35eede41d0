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
        readonly string dir;

        public PtyPair()
        {
            dir = Path.Combine(Path.GetTempPath(), "pty" + Guid.NewGuid().ToString("N"));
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
                    // Apart: Mono's FileStream would send the bytes it read ahead of a short reply.
                    using (FileStream s = new FileStream(Device, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1))
                    using (FileStream w = new FileStream(Device, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1))
                    {
                        string line = "";
                        int b;
                        while ((b = s.ReadByte()) >= 0)
                        {
                            if (b == '\n') continue;
                            if (b != '\r') { line += (char)b; continue; }
                            byte[] reply = System.Text.Encoding.ASCII.GetBytes(answer(line));
                            w.Write(reply, 0, reply.Length);
                            w.Flush();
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
            try { socat.Kill(); socat.WaitForExit(5000); } catch (InvalidOperationException) { }
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }
    }
}
