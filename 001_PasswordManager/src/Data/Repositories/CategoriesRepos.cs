/*
 * Stores categories as rows of the `groups` table, with each name encrypted under
 * MainViewModel.GetInstance().FilePath as the key and decrypted on every read. Reads build
 * DataCategory objects that start collapsed (IsExpanded false). SaveCategory looks the id up first
 * and then chooses between insert and update, and both of those write the empty Guid as parent_id,
 * so every row written here counts as a root category. ReplaceCategoryNames re-encrypts every
 * stored name from one key to another and must be given the key the names were written with.
 */
using RenneVan;
using System.Collections.Generic;
using System.Data;

using PasswordManager.Services;
using DataRowExtensions = PasswordManager.Services.DataRowExtensions;

namespace PasswordManager.Data.Repositories
{

    public class CategoriesRepos
    {

        /// <summary>
        /// Returns an empty list when no row matches, so callers can iterate without a null check.
        /// </summary>
        public static List<DataCategory> GetRootCategories()
        {
            // There is no ORDER BY, so the list comes back in whatever order SQLite returns the
            // rows.
            string sql = "SELECT `id`, `name` FROM `groups` WHERE `parent_id`=@parent_id";
            System.Collections.Specialized.NameValueCollection args =
                new System.Collections.Specialized.NameValueCollection();
            // Guid.Empty.ToString() is "00000000-0000-0000-0000-000000000000", the same text
            // InsertCategory and UpdateCategory write as parent_id, so rows saved by this class
            // match.
            args.Add("@parent_id", System.Guid.Empty.ToString());
            DataTable dt = SqliteDatabase.GetInstance().QueryTable(sql, args);
            List<DataCategory> retList = new List<DataCategory>();
            foreach (DataRow row in dt.Rows)
            {
                System.Guid id = DataRowExtensions.GetGuid(row, 0);
                // The name must be decrypted with the same key that Encrypt used when the row was
                // written.
                string name = Cipher.Decrypt(DataRowExtensions.GetString(row, 1), MainViewModel.GetInstance().FilePath);
                retList.Add(new DataCategory()
                {
                    Id = id,
                    Name = name,
                    IsExpanded = false,
                });
            }
            return retList;
        }

        /// <summary>
        /// Returns null when no row has this id. If several rows somehow match, only the first is
        /// used.
        /// </summary>
        public static DataCategory GetCategoryById(System.Guid categoryId)
        {
            string sql = "SELECT `id`, `name` FROM `groups` WHERE `id`=@id";
            System.Collections.Specialized.NameValueCollection args =
                new System.Collections.Specialized.NameValueCollection();
            args.Add("@id", categoryId.ToString());
            DataTable dt = SqliteDatabase.GetInstance().QueryTable(sql, args);
            if (0 < (dt.Rows.Count))
            {
                DataRow row = dt.Rows[0];
                System.Guid id = DataRowExtensions.GetGuid(row, 0);
                string name = Cipher.Decrypt(DataRowExtensions.GetString(row, 1), MainViewModel.GetInstance().FilePath);
                return new DataCategory()
                {
                    Id = id,
                    Name = name,
                    IsExpanded = false,
                };
            }
            return null;
        }

        /// <summary>
        /// This is an upsert. An id not yet in the table is inserted, and an existing one is
        /// updated. The existence check is a separate SELECT (with a name decrypt), not part of the
        /// write statement.
        /// </summary>
        public static void SaveCategory(DataCategory dataCategory)
        {
            DataCategory existing = GetCategoryById(dataCategory.Id);
            if (null == existing)
            {
                InsertCategory(dataCategory);
                return;
            }
            UpdateCategory(dataCategory);
        }
        /// <summary>
        /// Overwrites the name and also resets parent_id to the empty Guid. An id with no row
        /// changes nothing.
        /// </summary>
        public static void UpdateCategory(DataCategory dataCategory)
        {
            string sql = "UPDATE `groups` SET `name`=@name, `parent_id`=@parent_id WHERE `id`=@id";
            System.Collections.Specialized.NameValueCollection args =
                new System.Collections.Specialized.NameValueCollection();
            args.Add("@id", dataCategory.Id.ToString());
            args.Add("@name", Cipher.Encrypt(dataCategory.Name, MainViewModel.GetInstance().FilePath));
            args.Add("@parent_id", System.Guid.Empty.ToString());
            SqliteDatabase.GetInstance().ExecuteSqlWithParameters(sql, args);
        }
        public static void InsertCategory(DataCategory dataCategory)
        {
            string sql = "INSERT INTO `groups` (`id`, `name`, `parent_id`) VALUES (@id, @name, @parent_id)";
            System.Collections.Specialized.NameValueCollection args =
                new System.Collections.Specialized.NameValueCollection();
            args.Add("@id", dataCategory.Id.ToString());
            args.Add("@name", Cipher.Encrypt(dataCategory.Name, MainViewModel.GetInstance().FilePath));
            args.Add("@parent_id", System.Guid.Empty.ToString());
            SqliteDatabase.GetInstance().ExecuteSqlWithParameters(sql, args);
        }

        /// <summary>
        /// Only the `groups` row is deleted, and an id that isn't present changes nothing.
        /// </summary>
        public static void DeleteCategory(System.Guid categoryId)
        {
            string sql = "DELETE FROM `groups` WHERE `id`=@id";
            System.Collections.Specialized.NameValueCollection args =
                new System.Collections.Specialized.NameValueCollection();
            args.Add("@id", categoryId.ToString());
            SqliteDatabase.GetInstance().ExecuteSqlWithParameters(sql, args);
        }
        /// <summary>
        /// Counts the same rows GetRootCategories returns but without decrypting names. It returns
        /// 0 if the query yields no row.
        /// </summary>
        public static int CountRootCategories()
        {
            string sql = "SELECT COUNT(`id`) AS `cnt` FROM `groups` WHERE `parent_id`=@parent_id";
            System.Collections.Specialized.NameValueCollection args =
                new System.Collections.Specialized.NameValueCollection();
            args.Add("@parent_id", System.Guid.Empty.ToString());
            DataTable dt = SqliteDatabase.GetInstance().QueryTable(sql, args);
            if (0 < (dt.Rows.Count))
            {
                return DataRowExtensions.GetInt(dt.Rows[0], 0);
            }
            return 0;
        }

        /// <summary>
        /// Rotates the key for names. Each row is decrypted with oldKey, re-encrypted with newKey
        /// and written back with its own UPDATE. All rows are loaded into the DataTable before any
        /// update, so the writes don't affect the rows being looped over.
        /// </summary>
        public static void ReplaceCategoryNames(string oldKey, string newKey)
        {
            string sql = "SELECT `id`, `name` FROM `groups`";
            System.Collections.Specialized.NameValueCollection args =
                new System.Collections.Specialized.NameValueCollection();
            DataTable dt = SqliteDatabase.GetInstance().QueryTable(sql, args);
            foreach (DataRow row in dt.Rows)
            {
                System.Guid id = DataRowExtensions.GetGuid(row, 0);
                string name = Cipher.Decrypt(DataRowExtensions.GetString(row, 1), oldKey);
                // sql can be reused here because the SELECT text is no longer needed once dt is
                // filled.
                sql = "UPDATE `groups` SET `name`=@name WHERE `id`=@id";
                System.Collections.Specialized.NameValueCollection args2 = new System.Collections.Specialized.NameValueCollection();
                args2.Add("@id", id.ToString());
                args2.Add("@name", Cipher.Encrypt(name, newKey));
                SqliteDatabase.GetInstance().ExecuteSqlWithParameters(sql, args2);
            }
        }
    }

}
