using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace CommsLibrary
{
    /// <summary>
    /// An open HID device: the reports go through its hidraw node (/dev/hidrawN). Reads run on a
    /// background thread and each input report is handed on with the report ID in byte 0.
    /// </summary>
    internal class HIDDevice : IDisposable
    {
        protected FileStream stream;
        private Thread reader;

        public int OutputReportLength { get { return 65; } }
        public int InputReportLength { get { return 65; } }

        public event DataRecievedEventHandler DataRecieved;

        public HIDDevice(string path)
        {
            stream = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            reader = new Thread(ReadReports) { IsBackground = true };
            reader.Start();
        }

        private void ReadReports()
        {
            byte[] buffer = new byte[InputReportLength - 1];
            try
            {
                int n;
                while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    SpecifiedInputReport report = new SpecifiedInputReport(this);
                    byte[] data = new byte[InputReportLength];
                    Array.Copy(buffer, 0, data, 1, n);
                    report.SetData(data);
                    DataRecieved?.Invoke(this, new DataRecievedEventArgs(report.Data));
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
        }

        public void Dispose()
        {
            stream.Dispose();
        }
    }

    /// <summary>The device that matched the vendor and product IDs asked for.</summary>
    internal class SpecifiedDevice : HIDDevice
    {
        public SpecifiedDevice(string path) : base(path) { }

        public void SendData(byte[] data)
        {
            SpecifiedOutputReport report = new SpecifiedOutputReport(this);
            report.SendData(data);
            stream.Write(report.Buffer, 0, report.BufferLength);
            stream.Flush();
        }
    }

    /// <summary>
    /// Finds the HID device with VendorId/ProductId among the system's hidraw devices and raises
    /// the arrival, removal, send and receive events of it.
    /// </summary>
    internal class UsbHidPort
    {
        const int WM_DEVICECHANGE = 0x0219;
        const string HidRawClass = "/sys/class/hidraw";

        public int VendorId { get; set; }
        public int ProductId { get; set; }
        public SpecifiedDevice SpecifiedDevice { get; private set; }

        public event EventHandler OnDataSend;
        public event EventHandler OnDeviceArrived;
        public event EventHandler OnDeviceRemoved;
        public event EventHandler OnSpecifiedDeviceArrived;
        public event EventHandler OnSpecifiedDeviceRemoved;
        public event DataRecievedEventHandler OnDataRecieved;

        private IntPtr handle;

        /// <summary>Looks for the device now; raises arrived or removed when that changes.</summary>
        public void CheckDevicePresent()
        {
            string path = FindDevice(VendorId, ProductId);
            if (path != null && SpecifiedDevice == null)
            {
                SpecifiedDevice = new SpecifiedDevice(path);
                SpecifiedDevice.DataRecieved += (s, e) => OnDataRecieved?.Invoke(s, e);
                OnDeviceArrived?.Invoke(this, EventArgs.Empty);
                OnSpecifiedDeviceArrived?.Invoke(this, EventArgs.Empty);
            }
            else if (path == null && SpecifiedDevice != null)
            {
                SpecifiedDevice.Dispose();
                SpecifiedDevice = null;
                OnDeviceRemoved?.Invoke(this, EventArgs.Empty);
                OnSpecifiedDeviceRemoved?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>The hidraw node whose HID_ID names the vendor and product, or null.</summary>
        static string FindDevice(int vendorId, int productId)
        {
            if (!Directory.Exists(HidRawClass))
                return null;
            string id = string.Format(":{0:X8}:{1:X8}", vendorId, productId);
            foreach (string dir in Directory.GetDirectories(HidRawClass))
            {
                string uevent = Path.Combine(dir, "device", "uevent");
                if (File.Exists(uevent) && File.ReadAllText(uevent).ToUpperInvariant().Contains(id))
                    return "/dev/" + Path.GetFileName(dir);
            }
            return null;
        }

        public void RegisterHandle(IntPtr Handle)
        {
            handle = Handle;
        }

        /// <summary>A device change message of the registered window makes it look again.</summary>
        public void ParseMessages(ref Message m)
        {
            if (m.Msg == WM_DEVICECHANGE && m.HWnd == handle)
                CheckDevicePresent();
        }
    }
}
