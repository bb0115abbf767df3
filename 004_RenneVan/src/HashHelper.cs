using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace RenneVan
{
    public class HashHelper
    {
        /// <summary>
        /// The MD5 of the text's UTF-8 bytes as 32 lower-case hex characters.
        /// </summary>
        public static string Hash(string text)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLower();
        }

        public static string GetHash(string text)
        {
            return Hash(text);
        }

        /// <summary>
        /// The licence file's encoding: Base64 of the UTF-8 text, written back to front.
        /// </summary>
        public static string Encode(string text)
        {
            char[] chars = Convert.ToBase64String(Encoding.UTF8.GetBytes(text)).ToCharArray();
            Array.Reverse(chars);
            return new string(chars);
        }

        public static string Decode(string text)
        {
            char[] chars = text.Trim().ToCharArray();
            Array.Reverse(chars);
            return Encoding.UTF8.GetString(Convert.FromBase64String(new string(chars)));
        }

        /// <summary>
        /// Reads a number written by double.ToString(), such as a time in milliseconds.
        /// </summary>
        public static long ParseLong(string text)
        {
            return (long)double.Parse(text, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// The value of a key's hex digit, 0 to 15.
        /// </summary>
        public static int CharToIndex(char c)
        {
            return Convert.ToInt32(c.ToString(), 16);
        }
    }
}
