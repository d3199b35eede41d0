using System;
using System.Text;
using System.Globalization;

namespace CommsLibrary
{
	/// <summary>
	/// MSB-first CRC-8 with polynomial 0x4D, initial value 0 and no final XOR. Empty input gives 0,
	/// and the single byte 0x01 gives 0x4D.
	/// </summary>
	public class CRC8
	{
		private byte[] table;
		int polynomial = 0x4d;

		public CRC8()
		{
			table = GenerateTable(polynomial);
		}

		/// <summary>
		/// Calculates the checksum for the text passed
		/// </summary>
		/// <returns>checksum</returns>
		public byte Checksum(String text)
		{
			// Encoding.ASCII turns non-ASCII characters into '?', so they all checksum alike.
			return Checksum(Encoding.ASCII.GetBytes(text));
		}

		public string CalculateChecksum(string text)
		{
			return Checksum(text).ToString("X2"); ;
		}
		/// <summary>
		/// Calculates the checksum of byte stream.
		/// </summary>
		/// <returns>checksum</returns>
		public byte Checksum(params byte[] val)
		{
			byte crc = 0x00;

			foreach (byte s in val)
			{
				// crc ^ s is always 0–255, so it always fits the 256-entry table.
				crc = table[crc ^ s];
			}

			return crc;
		}

		/// <summary>
		/// Appends the checksum to the end of the text passed. Two hex characters.
		/// </summary>
		public string AddChecksum(string text)
		{
			byte crc = Checksum(text);
			return text + crc.ToString("X2");
		}

		/// <summary>
		/// Verifys the checksum of a string.
		/// </summary>
		/// <returns>True if the CRC is verified, false otherwise.</returns>
		public bool VerifyChecksum(string text)
		{
			bool isCRCOk = false;
			if (text.Length > 2)
			{
				string strCRC = text.Substring(text.Length - 2);
				string strData = text.Substring(0, text.Length - 2);
				try
				{
					byte crc = byte.Parse(strCRC, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
					byte checksum = Checksum(strData);
					if (crc == checksum)
					{
						isCRCOk = true;
					}
				}
				catch (Exception)
				{
				}

			}
			return isCRCOk;
		}

		/// <summary>
		/// This takes the given polynomial and builds a table which can be used to calculate
		/// the CRC of a stream of bytes. This table is built using the table-less
		/// calculation method.
		/// </summary>
		byte[] GenerateTable(int polynomial)
		{
			byte[] csTable = new byte[256];

			for (int i = 0; i < 256; ++i)
			{
				int curByte = i;
				for (int j = 0; j < 8; ++j)
				{
					// curByte may grow past 8 bits, but only bit 7 is tested and the polynomial
					// fits in 8 bits. The higher bits never reach the low byte, so the final cast
					// gives the same result as truncating at every step.
					if ((curByte & 0x80) != 0)
					{
						curByte = (curByte << 1) ^ polynomial;
					}
					else
					{
						curByte <<= 1;
					}
				}
				csTable[i] = (byte)curByte;
			}

			return csTable;
		}
	}
}
