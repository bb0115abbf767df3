using System;
using System.Globalization;

namespace RenneVan
{
    /// <summary>
    /// Turns the text of a database cell into a value; the empty text of a null cell gives 0.
    /// </summary>
    public class ValueConverter
    {
        public static int ToInt(string text)
        {
            int.TryParse(text, out int value);
            return value;
        }

        public static long ToLong(string text)
        {
            long.TryParse(text, out long value);
            return value;
        }

        public static float ToFloat(string text)
        {
            float.TryParse(text, out float value);
            return value;
        }

        public static double ToDouble(string text)
        {
            double.TryParse(text, out double value);
            return value;
        }

        /// <summary>
        /// 32 hex characters.
        /// </summary>
        public static string ToHash(string text)
        {
            return HashHelper.Hash(text);
        }

        public static string ComputeHash(string text)
        {
            return HashHelper.Hash(text);
        }

        /// <summary>
        /// The whole days since 1 January 1970, the same number all through one day.
        /// </summary>
        public static double ToDayNumber(DateTime date)
        {
            return Math.Floor((date.Date - new DateTime(1970, 1, 1)).TotalDays);
        }

        public static string ToBase64(byte[] data)
        {
            return Convert.ToBase64String(data);
        }

        /// <summary>
        /// Text that does not fit the format gives DateTime.MinValue.
        /// </summary>
        public static DateTime ParseDateTime(string format, string text)
        {
            DateTime.TryParseExact(text, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime value);
            return value;
        }
    }
}
