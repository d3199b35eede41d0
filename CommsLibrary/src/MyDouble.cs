/*
 * Parses a double in invariant culture with any number style, and returns "0" without calling the
 * library parser.
 */
using System;
using System.Globalization;

namespace CommsLibrary
{
	public class MyDouble
	{
		public static bool TryParse(string text, out double result)
		{
			if(text == "0")
			{
				result = 0;
				return true;
			}
			return Double.TryParse(text, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out result);
		}
	}
}
