using System;
using System.Globalization;

namespace CommsLibrary
{
	public class MyFloat
	{
		/// <summary>
		/// "0" is accepted directly. Otherwise the invariant culture is used with NumberStyles.Any,
		/// so "1,234.5" gives 1234.5, and signs, exponents and currency symbols are allowed.
		/// </summary>
		public static bool TryParse(string text, out float result)
		{
			if (text == "0")
			{
				result = 0F;
				return true;
			}
			return Single.TryParse(text, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out result);
		}

		/// <summary>
		/// Reads a float sent as its four bytes in hex, in memory order, after an optional "x" or
		/// "0x": "x0000803F" gives 1.0. Anything but exactly eight hex digits fails with 0.
		/// </summary>
		public static bool FromHex(string text, out float result)
		{
			result = 0F;
			if (text.StartsWith("0x")) text = text.Substring(2);
			else if (text.StartsWith("x")) text = text.Substring(1);
			uint bits;
			if (text.Length != 8 || !UInt32.TryParse(text, NumberStyles.AllowHexSpecifier, NumberFormatInfo.InvariantInfo, out bits))
				return false;
			byte[] bytes = BitConverter.GetBytes(bits);
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			result = BitConverter.ToSingle(bytes, 0);
			return true;
		}
	}
}
