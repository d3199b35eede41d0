namespace DraveLia
{
    /// <summary>
    /// Simple string scrambling, output as a hex string.
    /// </summary>
    public class Encryption
    {
        private const int defaultKey = 24052006;
        private const int c1 = 52845;
        private const int c2 = 22719;


        /// <summary>
        /// Encrypts the text with the default key
        /// </summary>
        /// <param name="textString">Text to encrypt</param>
        /// <returns>Hex string of the encrypted text</returns>
        public static string Encrypt(string textString)
        {
            return Encrypt(textString, defaultKey);
        }


        /// <summary>
        /// Encrypts the text with the specified key
        /// </summary>
        /// <param name="textString">Text to encrypt</param>
        /// <param name="key">Key to encrypt with</param>
        /// <returns>Hex string of the encrypted text</returns>
        public static string Encrypt(string textString, int key)
        {
            // An empty string throws at chars[0]. Characters above 255 are cut to their low byte
            // by the casts.
            char[] chars = textString.ToCharArray();
            byte[] encrypted = new byte[textString.Length];
            string result = "";

            // First character is passed through as is
            encrypted[0] = (byte)chars[0];
            // The output has two hex digits per character: "A" gives "41".
            result += encrypted[0].ToString("X2");

            for (int i = 1; i < textString.Length; i++)
            {
                // ">>" binds tighter than "^", so the character is XORed with the key shifted
                // right 8 bits and then cut to a byte.
                encrypted[i] = (byte)((byte)chars[i] ^ key >> 8);
                // The next key depends on the output byte, and the int arithmetic wraps silently.
                // key is a copy, so the caller's value is unchanged.
                key = (encrypted[i] + key) * c1 + c2;
                result += encrypted[i].ToString("X2");
            }

            return result;
        }
    }
}
