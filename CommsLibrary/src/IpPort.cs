using System;
using System.Net.Sockets;
using System.Text;

namespace CommsLibrary
{
    /// <summary>
    /// The laser's Ethernet port (binary packets on TCP 55000, see EtherPort) as the DataLogger
    /// uses it, for EthernetEP and, at the RNDIS address, UsbEP. The packets need no checksum
    /// framing, so only CheckSum.None is accepted and no notifications arrive.
    /// </summary>
    public class IpPort : EtherPort, ISerial
    {
        /// <summary>
        /// Text the device sent when it turned the last Open away (e.g. because another client
        /// holds the port); "" when it sent none. Callers clear it once handled.
        /// </summary>
        public string bannerText = "";

        public int expectedNewDataSequence;

        public event NotificationDelegate notificationEvent;

        private CheckSum useChecksums = CheckSum.None;
        /// <summary>
        /// Only None is accepted; any other mode leaves the value unchanged, as a port that
        /// refuses the mode.
        /// </summary>
        public CheckSum UseChecksums
        {
            get { return useChecksums; }
            set
            {
                if (value == CheckSum.None)
                    useChecksums = value;
            }
        }

        /// <summary>
        /// Notifications come only with checksum framing, which this port does not use, so there
        /// is nothing to poll.
        /// </summary>
        public void CheckNotifications()
        {
        }

        /// <summary>
        /// When the port does not connect, a second connection is made only to read what the
        /// device says in turning it away (within a second) into bannerText.
        /// </summary>
        public new void Open()
        {
            base.Open();
            if (connected || string.IsNullOrEmpty(IPAddress))
                return;
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    IAsyncResult result = client.BeginConnect(IPAddress, Port, null, null);
                    if (!result.AsyncWaitHandle.WaitOne(1000) || !client.Connected)
                        return;
                    client.EndConnect(result);
                    NetworkStream stream = client.GetStream();
                    stream.ReadTimeout = 1000;
                    byte[] buffer = new byte[1024];
                    int n = stream.Read(buffer, 0, buffer.Length);
                    if (n > 0)
                        bannerText = Encoding.ASCII.GetString(buffer, 0, n).Trim('\0', '\r', '\n', ' ');
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
