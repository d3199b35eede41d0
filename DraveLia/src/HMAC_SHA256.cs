using System.Security.Cryptography;
using DraveLia;

namespace DraveLia
{
    class HMAC_SHA256
    {
        /// <summary>
        /// Compute a 32 byte hash using the SHA-256 algorithm with the HMAC construction and the given constant key.
        /// </summary>
        public static byte[] ComputeHash(byte[] message, byte[] key)
        {
            // XOR B into Key.
            for (int i = 0; i < 64; i++)
            {
                // The caller's key array is changed in place and must hold at least 64 bytes; only
                // the first 64 are used.
                key[i] = (byte)(key[i] ^ (byte)0x36);
            }

            // Create a local array and Pad the front B bytes of the message with the key.
            byte[] inner = new byte[64 + message.Length];

            // Pad the Key.
            for (int i = 0; i < 64; i++)
            {
                inner[i] = key[i];
            }

            // Pad the Message.
            for (int i = 64; i < inner.Length; i++)
            {
                inner[i] = message[i - 64];
            }


            // Create the inner hash.
            byte[] innerHash = SHA256.Create().ComputeHash(inner);


            // Holds 64 key bytes plus the inner hash, e.g. 64 + 32 = 96.
            inner = new byte[64 + innerHash.Length];

            // XOR B with another constant for the outer hash.
            for (int i = 0; i < 64; i++)
            {
                // Since 0x36 ^ 0x6a = 0x5c, this turns the inner pad into the outer pad.
                key[i] = (byte)(key[i] ^ (byte)0x6a);
            }

            // Pad the key.
            for (int i = 0; i < 64; i++)
            {
                inner[i] = key[i];
            }

            // Pad the inner hash.
            for (int i = 64; i < inner.Length; i++)
            {
                inner[i] = innerHash[i - 64];
            }


            innerHash = SHA256.Create().ComputeHash(inner);




            // revert the Key.
            for (int i = 0; i < 64; i++)
            {
                // XOR with 0x5c undoes the outer pad and restores the caller's key.
                key[i] = (byte)(key[i] ^ (byte)0x5c);
            }


            // Return the outer hash.
            return innerHash;
        }

     

    }

}
