using System.Runtime.CompilerServices;

namespace BaseGui
{
	/// <summary>
	/// The project's string table. Its .resx data is missing, so each string is its own name until
	/// the texts are supplied.
	/// </summary>
	internal static class Strings
	{
		static string Get([CallerMemberName] string name = "") { return name; }

		internal static string failedTestCommPort { get { return Get(); } }
		internal static string commPortError { get { return Get(); } }
		internal static string noSerialPattern { get { return Get(); } }
		internal static string clientServer { get { return Get(); } }
		internal static string warning { get { return Get(); } }
		internal static string all { get { return Get(); } }
		internal static string systemNotSelected { get { return Get(); } }
		internal static string fileError { get { return Get(); } }
		// Used as an OpenFileDialog filter, which must have the form "text|pattern".
		internal static string supported_file_imports { get { return Get() + "|*.*"; } }
		internal static string lastDatabaseFolder { get { return Get(); } }
		internal static string openDatabaseError { get { return Get(); } }
		internal static string usbSearchPending { get { return Get(); } }
		internal static string usbDevice1 { get { return Get(); } }
		internal static string usbFoundEnd { get { return Get(); } }
		internal static string usb { get { return Get(); } }
		internal static string usbDevicesFoundEnd { get { return Get(); } }
		internal static string usbDevice1EndFailVar { get { return Get(); } }
		internal static string usbDevicesEndFailVar1 { get { return Get(); } }
		internal static string usbDevicesEndFailVar2 { get { return Get(); } }
		internal static string usbCommsFailPart2 { get { return Get(); } }
		internal static string usbConnection { get { return Get(); } }
	}
}
