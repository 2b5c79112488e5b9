/*
 * Hashes the string's UTF-16 little-endian bytes with MD5 and returns the 16-byte digest as 32
 * uppercase hex characters. Equal inputs always give equal output.
 */
using System.Text;
using System.Security.Cryptography;

namespace BrireRen.Utilities {
    public static class Cryptography {
        public static string Encrypt(string str) {
            // First convert string to Unicode byte array
            Encoder enc = Encoding.Unicode.GetEncoder();
            // Two bytes per char fits UTF-16 for every char. A null str throws here.
            byte[] unicodeText = new byte[str.Length * 2];
            enc.GetBytes(str.ToCharArray(), 0, str.Length, unicodeText, 0, true);
            // Calculate hash
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] result = md5.ComputeHash(unicodeText);
            // Build output string
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < result.Length; i++) {
                sb.Append(result[i].ToString("X2"));
            }
            return sb.ToString();
        }
    }
}
