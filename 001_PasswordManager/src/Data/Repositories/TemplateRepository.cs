/*
 * Handles the `templates` table and maps each row to a Vault that carries only an id and a name.
 * Names are stored encrypted through Cipher with MainViewModel's FilePath as the key and are
 * decrypted the same way when read. The same FilePath must therefore be in effect for writing and
 * for reading. Unlike the section repositories, it has no save helper, so the caller picks
 * InsertTemplate or UpdateTemplate. ReplaceTemplateNameText moves every name to a new key.
 */
using RenneVan;
using System;
using System.Collections.Generic;

namespace PasswordManager.Data.Repositories
{
    public class TemplateRepository
    {
        /// <summary>
        /// Returns null, not an empty list, when no database instance exists. With a database but
        /// no templates, it returns an empty list.
        /// </summary>
        public static List<Vault> GetAllTemplates()
        {
            if (Services.SqliteDatabase.GetInstance() == null) return null;

            const string query = "SELECT `id`, `name` FROM `templates`";
            var result = new List<Vault>();
            foreach (System.Data.DataRow row in Services.SqliteDatabase.GetInstance().QueryTable(query, null).Rows)
            {
                result.Add(new Vault
                {
                    Id = Services.DataRowExtensions.GetGuid(row, 0),
                    Name = Cipher.Decrypt(Services.DataRowExtensions.GetString(row, 1), MainViewModel.GetInstance().FilePath)
                });
            }

            return result;
        }

        /// <summary>
        /// Fetches one template by id and returns null when none matches. Only the first row is
        /// read.
        /// </summary>
        public static Vault GetTemplateById(Guid id)
        {
            const string query = "SELECT `id`, `name` FROM `templates` WHERE `id`=@id";
            var parameters = new System.Collections.Specialized.NameValueCollection { { "@id", id.ToString() } };
            var dt = Services.SqliteDatabase.GetInstance().QueryTable(query, parameters);

            if (0 < dt.Rows.Count)
            {
                var row = dt.Rows[0];
                return new Vault
                {
                    Id = Services.DataRowExtensions.GetGuid(row, 0),
                    Name = Cipher.Decrypt(Services.DataRowExtensions.GetString(row, 1), MainViewModel.GetInstance().FilePath)
                };
            }

            return null;
        }

        /// <summary>
        /// Rewrites the encrypted name of the row with this id; no other column is touched. An
        /// unknown id changes nothing.
        /// </summary>
        public static void UpdateTemplate(Vault item)
        {
            const string query = "UPDATE `templates` SET `name`=@name WHERE `id`=@id";
            var parameters = new System.Collections.Specialized.NameValueCollection
            {
                {"@id", item.Id.ToString()},
                {
                    "@name",
                    Cipher.Encrypt(item.Name, MainViewModel.GetInstance().FilePath)
                }
            };
            Services.SqliteDatabase.GetInstance().ExecuteSqlWithParameters(query, parameters);
        }

        /// <summary>
        /// Adds a row using the caller's Id; this method makes no check for an existing id.
        /// </summary>
        public static void InsertTemplate(Vault item)
        {
            const string query = "INSERT INTO `templates` (`id`, `name`) VALUES (@id, @name)";
            var parameters = new System.Collections.Specialized.NameValueCollection
            {
                {"@id", item.Id.ToString()},
                {
                    "@name",
                    Cipher.Encrypt(item.Name, MainViewModel.GetInstance().FilePath)
                }
            };
            Services.SqliteDatabase.GetInstance().ExecuteSqlWithParameters(query, parameters);
        }

        public static void DeleteTemplate(Guid id)
        {
            const string query = "DELETE FROM `templates` WHERE `id`=@id";
            var parameters = new System.Collections.Specialized.NameValueCollection { { "@id", id.ToString() } };
            Services.SqliteDatabase.GetInstance().ExecuteSqlWithParameters(query, parameters);
        }

        /// <summary>
        /// Returns the number of templates, or 0 if the count query yields no row.
        /// </summary>
        public static int CountTemplates()
        {
            const string query = "SELECT COUNT(`id`) AS `cnt` FROM `templates`";
            var dt = Services.SqliteDatabase.GetInstance().QueryTable(query, null);

            if (0 < dt.Rows.Count)
                return Services.DataRowExtensions.GetInt(dt.Rows[0], 0);

            return 0;
        }

        /// <summary>
        /// Decrypts each template name with oldKey and stores it again encrypted with newKey, one
        /// UPDATE per row. The name text stays the same while its key changes. oldKey must be the
        /// key the names were written with.
        /// </summary>
        public static void ReplaceTemplateNameText(string oldKey, string newKey)
        {
            const string selectQuery = "SELECT `id`, `name` FROM `templates`";
            var parameters = new System.Collections.Specialized.NameValueCollection();

            // The select result is fetched in full before the loop, and each pass then issues its
            // own UPDATE.
            foreach (System.Data.DataRow row in Services.SqliteDatabase.GetInstance().QueryTable(selectQuery, parameters).Rows)
            {
                Guid id = Services.DataRowExtensions.GetGuid(row, 0);
                string name = Cipher.Decrypt(Services.DataRowExtensions.GetString(row, 1), oldKey);

                const string updateQuery = "UPDATE `templates` SET `name`=@name WHERE `id`=@id";
                var args = new System.Collections.Specialized.NameValueCollection
                {
                    {"@id", id.ToString()},
                    {"@name", Cipher.Encrypt(name, newKey)}
                };
                Services.SqliteDatabase.GetInstance().ExecuteSqlWithParameters(updateQuery, args);
            }
        }
    }
}
