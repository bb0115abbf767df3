/*
 * Marks and checks which key a database belongs to. It stores the fixed text "password_manager",
 * encrypted with that key, as the `val` of the `db_owner` row in the `info` table. IsDatabaseOwner
 * decrypts the stored value with a candidate key and reports ownership only when that exact text
 * comes back.
 */
using RenneVan;
using System.Data;

using PasswordManager.Services;
using DataRowExtensions = PasswordManager.Services.DataRowExtensions;

namespace PasswordManager.Data.Repositories
{
    public class DatabaseOwnerRepos
    {

        /// <summary>
        /// A missing row, a null table, a mismatched value, or any exception (from the query or
        /// from decrypting with the wrong key) all yield false.
        /// </summary>
        public static bool IsDatabaseOwner(string key)
        {
            try
            {
                string sql = "SELECT `val` FROM `info` WHERE `var`=@var";
                System.Collections.Specialized.NameValueCollection args =
                    new System.Collections.Specialized.NameValueCollection();
                args.Add("@var", "db_owner");
                DataTable dt = SqliteDatabase.GetInstance().QueryTable(sql, args);
                if ((null != dt) && (0 < dt.Rows.Count))
                {
                    string val = Cipher.Decrypt(DataRowExtensions.GetString(dt.Rows[0],
                      0), key);
                    if ("password_manager" == val)
                    {
                        return true;
                    }
                }
            }
            catch
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// This uses UPDATE, so the `db_owner` row must already exist. Without it, nothing is
        /// stored.
        /// </summary>
        public static void SetDatabaseOwner(string key)
        {
            string sql = "UPDATE `info` SET `val`=@val WHERE `var`=@var";
            System.Collections.Specialized.NameValueCollection args =
                new System.Collections.Specialized.NameValueCollection();
            args.Add("@var", "db_owner");
            args.Add("@val", Cipher.Encrypt("password_manager", key));
            SqliteDatabase.GetInstance().ExecuteSqlWithParameters(sql, args);
        }

    }

}
