/*
 * Typed readers for DataRow cells, addressed by column index. Each reader turns the cell into text
 * with ToString and then parses that text, using ValueConverter for numbers. A value the provider
 * already supplied as a number or Guid is therefore read back through its string form, and how bad
 * or blank text converts depends on ValueConverter.
 */
using System;
using System.Data;
using RenneVan;

namespace PasswordManager.Services
{
    public static class DataRowExtensions
    {
        public static int GetInt(this DataRow row, int index)
        {
            return ValueConverter.ToInt(row.ItemArray[index].ToString());
        }

        public static double GetDouble(this DataRow row, int index)
        {
            return ValueConverter.ToDouble(row.ItemArray[index].ToString());
        }

        public static long GetLong(this DataRow row, int index)
        {
            return ValueConverter.ToLong(row.ItemArray[index].ToString());
        }

        /// <summary>
        /// Any nonzero integer reads as true and zero reads as false. The text goes through GetInt,
        /// so ValueConverter.ToInt decides what text such as "True" or an empty cell becomes.
        /// </summary>
        public static bool GetBool(this DataRow row, int index)
        {
            int dbval = GetInt(row, index);
            if (0 != dbval)
            {
                return true;
            }
            return false;
        }

        public static float GetFloat(this DataRow row, int index)
        {
            return ValueConverter.ToFloat(row.ItemArray[index].ToString());
        }

        /// <summary>
        /// A DBNull cell gives an empty string here, not null.
        /// </summary>
        public static string GetString(this DataRow row, int index)
        {
            return row.ItemArray[index].ToString();
        }

        public static Guid GetGuid(this DataRow row, int index)
        {
            // The Guid constructor throws FormatException when the text is not a Guid, and that
            // includes the empty string a DBNull cell produces.
            return new Guid(row.ItemArray[index].ToString());
        }
    }
}
