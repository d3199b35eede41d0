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
	}
}
