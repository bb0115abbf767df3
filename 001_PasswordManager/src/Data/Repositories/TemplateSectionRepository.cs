/*
 * Maps rows of `template_sections` to Section objects, each linked to its template (a Vault)
 * through `template_id`. The columns mirror the record sections: name, order and owner id. The
 * name is encrypted by Cipher using MainViewModel's FilePath on write and decrypted with it on
 * read. GetAllSections loads all sections of a template and GetSectionById fetches a single one.
 * Writes go through InsertSection or UpdateSection, which send VaultId as the owner.
 * ReplaceSectionNameText re-keys all stored names in place.
 */
using RenneVan;
using System;
using System.Collections.Generic;

namespace PasswordManager.Data.Repositories
{
    public class TemplateSectionRepository
    {
        /// <summary>
        /// Selects the sections whose template_id equals template.Id and sets each one's Vault to
        /// the template passed in. With no matches the list is empty. No ORDER BY is applied, so
        /// the list is not sorted by Position.
        /// </summary>
        public static List<Section> GetAllSections(Vault template)
        {
            const string query = "SELECT `id`, `name`, `order` FROM `template_sections` WHERE `template_id`=@template_id";
            var parameters = new System.Collections.Specialized.NameValueCollection { { "@template_id", template.Id.ToString() } };

            var result = new List<Section>();
            foreach (System.Data.DataRow row in Services.SqliteDatabase.GetInstance().QueryTable(query, parameters).Rows)
            {
                // Indexes 0, 1 and 2 follow the SELECT column order: id, name, order.
                result.Add(new Section()
                {
                    Id = Services.DataRowExtensions.GetGuid(row, 0),
                    Name = Cipher.Decrypt(Services.DataRowExtensions.GetString(row, 1), MainViewModel.GetInstance().FilePath),
                    Position = Services.DataRowExtensions.GetInt(row, 2),
                    Vault = template
                });
            }

            return result;
        }

        /// <summary>
        /// The WHERE clause uses only id, so a section stored under a different template is still
        /// returned and gets the template passed in as its Vault. Null means no row matched.
        /// </summary>
        public static Section GetSectionById(Vault template, Guid id)
        {
            const string query = "SELECT `id`, `name`, `order` FROM `template_sections` WHERE `id`=@id";
            var parameters = new System.Collections.Specialized.NameValueCollection { { "@id", id.ToString() } };
            var dt = Services.SqliteDatabase.GetInstance().QueryTable(query, parameters);

            if (0 < dt.Rows.Count)
            {
                var row = dt.Rows[0];
                return new Section
                {
                    Id = Services.DataRowExtensions.GetGuid(row, 0),
                    Name = Cipher.Decrypt(Services.DataRowExtensions.GetString(row, 1),
                        MainViewModel.GetInstance().FilePath),
                    Position = Services.DataRowExtensions.GetInt(row, 2),
                    Vault = template
                };
            }

            return null;
        }

        /// <summary>
        /// Writes name, order and template_id from the item. template_id is taken from VaultId, so
        /// changing it reassigns the section to another template.
        /// </summary>
        public static void UpdateSection(Section item)
        {
            const string query = "UPDATE `template_sections` SET `name`=@name, `order`=@order, `template_id`=@template_id WHERE `id`=@id";
            var parameters = new System.Collections.Specialized.NameValueCollection
            {
                {"@id", item.Id.ToString()},
                {
                    "@name",
                    Cipher.Encrypt(item.Name,
                        MainViewModel.GetInstance().FilePath)
                },
                {"@order", item.Position.ToString()},
                {"@template_id", item.VaultId.ToString()}
            };
            Services.SqliteDatabase.GetInstance().ExecuteSqlWithParameters(query, parameters);
        }

        /// <summary>
        /// Inserts a row with the caller-supplied Id and stores Position in the `order` column.
        /// </summary>
        public static void InsertSection(Section item)
        {
            const string query = "INSERT INTO `template_sections` (`id`, `name`, `order`, `template_id`) VALUES (@id, @name, @order, @template_id)";
            var parameters = new System.Collections.Specialized.NameValueCollection
            {
                {"@id", item.Id.ToString()},
                {
                    "@name",
                    Cipher.Encrypt(item.Name,
                        MainViewModel.GetInstance().FilePath)
                },
                {"@order", item.Position.ToString()},
                {"@template_id", item.VaultId.ToString()}
            };
            Services.SqliteDatabase.GetInstance().ExecuteSqlWithParameters(query, parameters);
        }

        public static void DeleteSection(Guid id)
        {
            const string query = "DELETE FROM `template_sections` WHERE `id`=@id";
            var parameters = new System.Collections.Specialized.NameValueCollection { { "@id", id.ToString() } };
            Services.SqliteDatabase.GetInstance().ExecuteSqlWithParameters(query, parameters);
        }

        /// <summary>
        /// Counts the sections of all templates together, returning 0 if no row comes back.
        /// </summary>
        public static int CountSections()
        {
            const string query = "SELECT COUNT(`id`) AS `cnt` FROM `template_sections`";
            var dt = Services.SqliteDatabase.GetInstance().QueryTable(query, null);

            if (0 < dt.Rows.Count)
                return Services.DataRowExtensions.GetInt(dt.Rows[0], 0);

            return 0;
        }

        /// <summary>
        /// For every section, decrypts the name with oldKey and saves it encrypted with newKey.
        /// oldKey has to be the key the names were written with. Afterwards the read methods decode
        /// them only while FilePath equals newKey.
        /// </summary>
        public static void ReplaceSectionNameText(string oldKey, string newKey)
        {
            const string selectQuery = "SELECT `id`, `name` FROM `template_sections`";
            var parameters = new System.Collections.Specialized.NameValueCollection();

            // The loop walks rows already fetched by QueryTable, while each pass issues its own
            // UPDATE.
            foreach (System.Data.DataRow row in Services.SqliteDatabase.GetInstance().QueryTable(selectQuery, parameters).Rows)
            {
                Guid id = Services.DataRowExtensions.GetGuid(row, 0);
                string name = Cipher.Decrypt(Services.DataRowExtensions.GetString(row, 1), oldKey);

                const string updateQuery = "UPDATE `template_sections` SET `name`=@name WHERE `id`=@id";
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
