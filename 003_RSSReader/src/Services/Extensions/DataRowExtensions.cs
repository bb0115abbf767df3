/*
 * Typed getters for DataRow cells by column position. Each one converts the cell through its
 * string form, so a DBNull cell becomes an empty string. GetInt, GetLong and GetGuid throw on text
 * they cannot parse, while GetDouble and GetFloat fall back to 0.
 */
using System;
using System.Data;
using System.Globalization;

namespace RSSReader.Services.Extensions
{
    public static class DataRowExtensions
    {
        public static int GetInt(this DataRow dataRow, int index)
        {
            return Convert.ToInt32(dataRow.ItemArray[index].ToString());
        }



        public static double GetDouble(this DataRow dataRow, int index)
        {
            return ParseDouble(dataRow.ItemArray[index].ToString());
   
        }

        public static long GetLong(this DataRow dataRow, int index)
        {
            return Convert.ToInt64(dataRow.ItemArray[index].ToString());
        }

        /// <summary>
        /// Any nonzero integer counts as true, so "1" and "-1" both give true. A cell holding text
        /// such as "True" is not numeric and throws inside GetInt.
        /// </summary>
        public static bool GetBool(this DataRow dataRow, int index)
        {
            int theValue = dataRow.GetInt(index);
            return theValue != 0;
        }



        public static float GetFloat(this DataRow dataRow, int index)
        {
            return ParseFloat(dataRow.ItemArray[index].ToString());
        }

        public static string GetString(this DataRow dataRow, int index)
        {
            return dataRow.ItemArray[index].ToString();
        }
        public static Guid GetGuid(this DataRow dataRow, int index)
        {
            return new Guid(dataRow.ItemArray[index].ToString());
        }


        /// <summary>
        /// Removes the current culture's group separator, turns its decimal separator into "." and
        /// parses with the invariant culture. In a culture using "." for groups and "," for
        /// decimals, "1.234,5" becomes "1234,5", then "1234.5", giving 1234.5. TryParse leaves 0
        /// when parsing fails.
        /// </summary>
        public static float ParseFloat(string theString)
        {
            float theValue = 0f;
            string decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            string groupSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;

            theString = theString.Replace(groupSeparator, "");

            theString = theString.Replace(decimalSeparator, ".");
            float.TryParse(theString, NumberStyles.Float, CultureInfo.InvariantCulture, out theValue);

            return theValue;
        }



        /// <summary>
        /// Same steps as ParseFloat, at double precision.
        /// </summary>
        public static double ParseDouble(string theString)
        {
            double theValue = 0;
            string decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            string groupSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;
            theString = theString.Replace(groupSeparator, "");

            theString = theString.Replace(decimalSeparator, ".");
            double.TryParse(theString, NumberStyles.Float, CultureInfo.InvariantCulture, out theValue);
            return theValue;
        }
    }
}
