/*
 * Holds static identifiers: VID and DataLoggerPID are parsed from hexadecimal text on type
 * initialisation, plus a fixed address string.
 */
namespace CommsLibrary
{
    public static class SolrovioUsb {
        public static int VID = int.Parse("0D4D", System.Globalization.NumberStyles.AllowHexSpecifier);
        public static int DataLoggerPID = int.Parse("192", System.Globalization.NumberStyles.AllowHexSpecifier);
        public static string DataLoggerRNDIS = "169.254.21.151";
    }
}
