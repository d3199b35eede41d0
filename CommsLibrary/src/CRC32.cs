using System;
using System.IO;

namespace CommsLibrary
{
	/// <summary>
	/// The common CRC-32 (as in zip and PNG): reflected polynomial 0xEDB88320, initial value and
	/// final XOR 0xFFFFFFFF. The bytes "123456789" give 0xCBF43926.
	/// </summary>
	public class CRC32
	{
		private uint[] table = new uint[256];

		public CRC32()
		{
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++)
					c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
				table[n] = c;
			}
		}

		/// <summary>
		/// Checksum of the whole file's contents.
		/// </summary>
		public uint ChecksumFromFile(string fileName)
		{
			uint crc = 0xFFFFFFFF;
			byte[] buffer = new byte[65536];
			using (FileStream stream = File.OpenRead(fileName))
			{
				int read;
				while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
					for (int i = 0; i < read; i++)
						crc = table[(crc ^ buffer[i]) & 0xFF] ^ (crc >> 8);
			}
			return crc ^ 0xFFFFFFFF;
		}
	}
}
