using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;

namespace CommsLibrary
{
	/// <summary>
	/// A serial port on this machine with a readable description, e.g. "/dev/ttyACM0" with
	/// "Solrovio USB CDC ACM".
	/// </summary>
	public class ComPortInfo
	{
		public string Name;
		public string Description;
		/// <summary>
		/// USB vendor and product of the port's device, or -1 when it is not a USB port or not
		/// known.
		/// </summary>
		internal int VendorId = -1, ProductId = -1;

		/// <summary>
		/// On Linux: /dev/ttyS* with a UART fitted, /dev/ttyUSB*, /dev/ttyACM* and whatever
		/// SerialPort.GetPortNames lists, described from sysfs (USB manufacturer, product and
		/// interface strings, "CDC ACM" for the ACM driver, else the driver name). Elsewhere the
		/// names SerialPort lists, each described by its name.
		/// </summary>
		public static ComPortInfo[] GetComPortsInfo()
		{
			List<string> names = new List<string>();
			if (Directory.Exists("/dev") && Directory.Exists("/sys/class/tty"))
				foreach (string pattern in new string[] { "ttyS*", "ttyUSB*", "ttyACM*" })
					names.AddRange(Directory.GetFiles("/dev", pattern));
			foreach (string name in SerialPort.GetPortNames())
				if (!names.Contains(name))
					names.Add(name);
			names.Sort();

			List<ComPortInfo> ports = new List<ComPortInfo>();
			foreach (string name in names)
			{
				ComPortInfo info = new ComPortInfo();
				info.Name = name;
				info.Description = name;
				string sys = "/sys/class/tty/" + Path.GetFileName(name);
				if (name.StartsWith("/dev/") && Directory.Exists(sys))
				{
					// A ttyS node without a UART behind it reads type 0.
					if (Path.GetFileName(name).StartsWith("ttyS") && ReadSys(sys + "/type") == "0")
						continue;
					info.Describe(Resolve(sys) + "/device");
				}
				ports.Add(info);
			}
			return ports.ToArray();
		}

		private void Describe(string device)
		{
			device = Resolve(device);
			string driver = Path.GetFileName(Resolve(device + "/driver"));
			List<string> parts = new List<string>();
			// The USB device directory is the first one up the tree holding idVendor: the parent of
			// an ACM interface, the grandparent of a usb-serial port.
			string dir = device;
			for (int up = 0; up < 4 && !string.IsNullOrEmpty(dir); up++)
			{
				if (File.Exists(dir + "/idVendor"))
				{
					VendorId = ParseHex(ReadSys(dir + "/idVendor"));
					ProductId = ParseHex(ReadSys(dir + "/idProduct"));
					parts.Insert(0, ReadSys(dir + "/product"));
					parts.Insert(0, ReadSys(dir + "/manufacturer"));
					break;
				}
				parts.Add(ReadSys(dir + "/interface"));
				dir = Path.GetDirectoryName(dir);
			}
			if (driver == "cdc_acm")
				parts.Add("CDC ACM");
			parts.RemoveAll(string.IsNullOrEmpty);
			if (parts.Count == 0 && driver != "driver")
				parts.Add(driver);
			if (parts.Count > 0)
				Description = string.Join(" ", parts.ToArray());
		}

		[System.Runtime.InteropServices.DllImport("libc", SetLastError = true)]
		private static extern int readlink(string path, byte[] buffer, int size);

		/// <summary>
		/// The real path of a sysfs entry: a symbolic link is followed (repeatedly) and the result
		/// made absolute; anything else is returned as it is.
		/// </summary>
		private static string Resolve(string path)
		{
			try
			{
				byte[] buffer = new byte[4096];
				for (int i = 0; i < 16; i++)
				{
					int n = readlink(path, buffer, buffer.Length);
					if (n <= 0)
						break;
					string target = System.Text.Encoding.UTF8.GetString(buffer, 0, n);
					path = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(path), target));
				}
			}
			catch (Exception)
			{
			}
			return path;
		}

		private static string ReadSys(string file)
		{
			try
			{
				return File.Exists(file) ? File.ReadAllText(file).Trim() : "";
			}
			catch (Exception)
			{
				return "";
			}
		}

		private static int ParseHex(string text)
		{
			int value;
			return int.TryParse(text, System.Globalization.NumberStyles.AllowHexSpecifier, null, out value) ? value : -1;
		}
	}
}
