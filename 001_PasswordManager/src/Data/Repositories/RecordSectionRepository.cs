/*
 * Reads and writes rows of the `sections` table, each linked to a record through `record_id`, and
 * turns them into Category objects. Each name passes through Cipher: it is encrypted on insert and
 * update and decrypted on read, with MainViewModel's FilePath as the key. Reads therefore decode
 * names only while FilePath matches the key they were written with. SaveRecordSection looks the id
 * up first to choose between insert and update. ReplaceRecordSectionNameText re-encrypts every
 * name when that key changes.
 */
using RenneVan;
using System;
using System.Collections.Generic;

namespace PasswordManager.Data.Repositories
{
    public class RecordSectionRepository
    {
        /// <summary>
        /// Loads the sections whose record_id equals the record's Id and sets each one's Document
        /// to the record passed in. An unknown record gives an empty list. The query has no ORDER
        /// BY, so the list is not sorted by Position.
        /// </summary>
        public static List<Category> GetAllRecordSections(Document record)
        {
            const string query = "SELECT `id`, `name`, `order` FROM `sections` WHERE `record_id`=@record_id";
            var parameters = new System.Collections.Specialized.NameValueCollection { { "@record_id", record.Id.ToString() } };

            var result = new List<Category>();
            foreach (System.Data.DataRow row in Services.SqliteDatabase.GetInstance().QueryTable(query, parameters).Rows)
            {
                // Column indexes 0, 1 and 2 follow the SELECT order: id, name, order.
                result.Add(new Category
                {
                    Id = Services.DataRowExtensions.GetGuid(row, 0),
                    Name = Cipher.Decrypt(Services.DataRowExtensions.GetString(row, 1), MainViewModel.GetInstance().FilePath),
                    Position = Services.DataRowExtensions.GetInt(row, 2),
                    Document = record
                });
            }

            return result;
        }

        /// <summary>
        /// Looks the row up by id alone. The record argument is not part of the WHERE clause and is
        /// only attached to the result as Document. Returns null when no row matches.
        /// </summary>
        public static Category GetRecordSectionById(Document record, Guid id)
        {
            const string query = "SELECT `id`, `name`, `order` FROM `sections` WHERE `id`=@id";
            var parameters = new System.Collections.Specialized.NameValueCollection { { "@id", id.ToString() } };
            var dt = Services.SqliteDatabase.GetInstance().QueryTable(query, parameters);

            if (0 < dt.Rows.Count)
            {
                // Ids are expected to be unique, so only the first row is read.
                var row = dt.Rows[0];
                return new Category
                {
                    Id = Services.DataRowExtensions.GetGuid(row, 0),
                    Name = Cipher.Decrypt(Services.DataRowExtensions.GetString(row, 1), MainViewModel.GetInstance().FilePath),
                    Position = Services.DataRowExtensions.GetInt(row, 2),
                    Document = record
                };
            }

            return null;
        }

        /// <summary>
        /// Overwrites name, order and record_id for the row with this id, so a changed DocumentId
        /// moves the section to another record. If no row has the id, the UPDATE changes nothing.
        /// </summary>
        public static void UpdateRecordSection(Category item)
        {
            const string query = "UPDATE `sections` SET `name`=@name, `order`=@order, `record_id`=@record_id WHERE `id`=@id";
            var parameters = new System.Collections.Specialized.NameValueCollection
            {
                {"@id", item.Id.ToString()},
                {
                    "@name",
                    Cipher.Encrypt(item.Name, MainViewModel.GetInstance().FilePath)
                },
                {"@order", item.Position.ToString()},
                {"@record_id", item.DocumentId.ToString()}
            };
            Services.SqliteDatabase.GetInstance().ExecuteSqlWithParameters(query, parameters);
        }

        /// <summary>
        /// Works as an upsert: the lookup by id sends a new id to InsertRecordSection and an
        /// existing one to UpdateRecordSection.
        /// </summary>
        public static void SaveRecordSection(Category item)
        {
            Category dbItem = GetRecordSectionById(item.Document, item.Id);

            if (dbItem == null)
            {
                InsertRecordSection(item);
            }
            else
            {
                UpdateRecordSection(item);
            }
        }

        /// <summary>
        /// Stores a new row using the caller's Id; no id is generated here. The name is encrypted
        /// with the current FilePath.
        /// </summary>
        public static void InsertRecordSection(Category item)
        {
            const string query = "INSERT INTO `sections` (`id`, `name`, `order`, `record_id`) VALUES (@id, @name, @order, @record_id)";
            var parameters = new System.Collections.Specialized.NameValueCollection
            {
                {"@id", item.Id.ToString()},
                {
                    "@name",
                    Cipher.Encrypt(item.Name, MainViewModel.GetInstance().FilePath)
                },
                {"@order", item.Position.ToString()},
                {"@record_id", item.DocumentId.ToString()}
            };
            Services.SqliteDatabase.GetInstance().ExecuteSqlWithParameters(query, parameters);
        }

        public static void DeleteRecordSection(Guid id)
        {
            const string query = "DELETE FROM `sections` WHERE `id`=@id";
            var parameters = new System.Collections.Specialized.NameValueCollection { { "@id", id.ToString() } };
            Services.SqliteDatabase.GetInstance().ExecuteSqlWithParameters(query, parameters);
        }

        /// <summary>
        /// Counts sections across all records, not per record. Returns 0 if the query yields no
        /// row.
        /// </summary>
        public static int CountRecordSections()
        {
            const string query = "SELECT COUNT(`id`) AS `cnt` FROM `sections`";
            var dt = Services.SqliteDatabase.GetInstance().QueryTable(query, null);

            if (0 < dt.Rows.Count)
                return Services.DataRowExtensions.GetInt(dt.Rows[0], 0);

            return 0;
        }

        /// <summary>
        /// Decrypts each section name with oldKey and writes it back encrypted with newKey, one
        /// UPDATE per row. oldKey must be the key the names were stored with. Afterwards the read
        /// methods decode them only while FilePath equals newKey.
        /// </summary>
        public static void ReplaceRecordSectionNameText(string oldKey, string newKey)
        {
            const string selectQuery = "SELECT `id`, `name` FROM `sections`";
            var parameters = new System.Collections.Specialized.NameValueCollection();

            // QueryTable fetches the rows into a table before the loop starts, and each pass then
            // issues its own UPDATE.
            foreach (System.Data.DataRow row in Services.SqliteDatabase.GetInstance().QueryTable(selectQuery, parameters).Rows)
            {
                Guid id = Services.DataRowExtensions.GetGuid(row, 0);
                string name = Cipher.Decrypt(Services.DataRowExtensions.GetString(row, 1), oldKey);

                const string updateQuery = "UPDATE `sections` SET `name`=@name WHERE `id`=@id";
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
