using RenneVan;
using System;
using System.Collections.Generic;

namespace PasswordManager.Data.Repositories
{
    public class RecordSectionRepository
    {
        public static List<Category> GetAllRecordSections(Document record)
        {
            const string q_ = "SELECT `id`, `name`, `order` FROM `sections` WHERE `record_id`=@record_id";
            var pars = new System.Collections.Specialized.NameValueCollection { { "@record_id", record.Id.ToString() } };

            var ret = new List<Category>();
            foreach (System.Data.DataRow r in Services.SqliteDatabase.GetInstance().QueryTable(q_, pars).Rows)
            {
                ret.Add(new Category
                {
                    Id = Services.DataRowExtensions.GetGuid(r, 0),
                    Name = Cipher.Decrypt(Services.DataRowExtensions.GetString(r, 1), MainViewModel.GetInstance().FilePath),
                    Position = Services.DataRowExtensions.GetInt(r, 2),
                    Document = record
                });
            }

            return ret;
        }

        public static Category GetRecordSectionById(Document record, Guid key)
        {
            const string q_ = "SELECT `id`, `name`, `order` FROM `sections` WHERE `id`=@id";
            var pars = new System.Collections.Specialized.NameValueCollection { { "@id", key.ToString() } };
            var dt = Services.SqliteDatabase.GetInstance().QueryTable(q_, pars);

            if (0 < dt.Rows.Count)
            {
                var r = dt.Rows[0];
                return new Category
                {
                    Id = Services.DataRowExtensions.GetGuid(r, 0),
                    Name = Cipher.Decrypt(Services.DataRowExtensions.GetString(r, 1), MainViewModel.GetInstance().FilePath),
                    Position = Services.DataRowExtensions.GetInt(r, 2),
                    Document = record
                };
            }

            return null;
        }

        public static void UpdateRecordSection(Category item)
        {
            const string q_ = "UPDATE `sections` SET `name`=@name, `order`=@order, `record_id`=@record_id WHERE `id`=@id";
            var pars = new System.Collections.Specialized.NameValueCollection
            {
                {"@id", item.Id.ToString()},
                {
                    "@name",
                    Cipher.Encrypt(item.Name, MainViewModel.GetInstance().FilePath)
                },
                {"@order", item.Position.ToString()},
                {"@record_id", item.DocumentId.ToString()}
            };
            Services.SqliteDatabase.GetInstance().ExecuteSqlWithParameters(q_, pars);
        }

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

        public static void InsertRecordSection(Category item)
        {
            const string q_ = "INSERT INTO `sections` (`id`, `name`, `order`, `record_id`) VALUES (@id, @name, @order, @record_id)";
            var pars = new System.Collections.Specialized.NameValueCollection
            {
                {"@id", item.Id.ToString()},
                {
                    "@name",
                    Cipher.Encrypt(item.Name, MainViewModel.GetInstance().FilePath)
                },
                {"@order", item.Position.ToString()},
                {"@record_id", item.DocumentId.ToString()}
            };
            Services.SqliteDatabase.GetInstance().ExecuteSqlWithParameters(q_, pars);
        }

        public static void DeleteRecordSection(Guid key)
        {
            const string q_ = "DELETE FROM `sections` WHERE `id`=@id";
            var pars = new System.Collections.Specialized.NameValueCollection { { "@id", key.ToString() } };
            Services.SqliteDatabase.GetInstance().ExecuteSqlWithParameters(q_, pars);
        }

        public static int CountRecordSections()
        {
            const string q_ = "SELECT COUNT(`id`) AS `cnt` FROM `sections`";
            var dt = Services.SqliteDatabase.GetInstance().QueryTable(q_, null);

            if (0 < dt.Rows.Count)
                return Services.DataRowExtensions.GetInt(dt.Rows[0], 0);

            return 0;
        }

        public static void ReplaceRecordSectionNameText(string source_lang_uid, string destination_lang_uid)
        {
            const string q_1 = "SELECT `id`, `name` FROM `sections`";
            var pars = new System.Collections.Specialized.NameValueCollection();

            foreach (System.Data.DataRow r in Services.SqliteDatabase.GetInstance().QueryTable(q_1, pars).Rows)
            {
                Guid id = Services.DataRowExtensions.GetGuid(r, 0);
                string name = Cipher.Decrypt(Services.DataRowExtensions.GetString(r, 1), source_lang_uid);

                const string q_2 = "UPDATE `sections` SET `name`=@name WHERE `id`=@id";
                var args = new System.Collections.Specialized.NameValueCollection
                {
                    {"@id", id.ToString()},
                    {"@name", Cipher.Encrypt(name, destination_lang_uid)}
                };
                Services.SqliteDatabase.GetInstance().ExecuteSqlWithParameters(q_2, args);
            }
        }
    }
}
