using RenneVan;
using System;
using System.Collections.Generic;

namespace PasswordManager.Data.Repositories
{
    public class TemplateRepository
    {
        public static List<Vault> GetAllTemplates()
        {
            if (Services.SqliteDatabase.GetInstance() == null) return null;

            const string q_ = "SELECT `id`, `name` FROM `templates`";
            var ret = new List<Vault>();
            foreach (System.Data.DataRow r in Services.SqliteDatabase.GetInstance().QueryTable(q_, null).Rows)
            {
                ret.Add(new Vault
                {
                    Id = Services.DataRowExtensions.GetGuid(r, 0),
                    Name = Cipher.Decrypt(Services.DataRowExtensions.GetString(r, 1), MainViewModel.GetInstance().FilePath)
                });
            }

            return ret;
        }

        public static Vault GetTemplateById(Guid key)
        {
            const string q_ = "SELECT `id`, `name` FROM `templates` WHERE `id`=@id";
            var pars = new System.Collections.Specialized.NameValueCollection { { "@id", key.ToString() } };
            var dt = Services.SqliteDatabase.GetInstance().QueryTable(q_, pars);

            if (0 < dt.Rows.Count)
            {
                var r = dt.Rows[0];
                return new Vault
                {
                    Id = Services.DataRowExtensions.GetGuid(r, 0),
                    Name = Cipher.Decrypt(Services.DataRowExtensions.GetString(r, 1), MainViewModel.GetInstance().FilePath)
                };
            }

            return null;
        }

        public static void UpdateTemplate(Vault item)
        {
            const string q_ = "UPDATE `templates` SET `name`=@name WHERE `id`=@id";
            var pars = new System.Collections.Specialized.NameValueCollection
            {
                {"@id", item.Id.ToString()},
                {
                    "@name",
                    Cipher.Encrypt(item.Name, MainViewModel.GetInstance().FilePath)
                }
            };
            Services.SqliteDatabase.GetInstance().ExecuteSqlWithParameters(q_, pars);
        }

        public static void InsertTemplate(Vault item)
        {
            const string q_ = "INSERT INTO `templates` (`id`, `name`) VALUES (@id, @name)";
            var pars = new System.Collections.Specialized.NameValueCollection
            {
                {"@id", item.Id.ToString()},
                {
                    "@name",
                    Cipher.Encrypt(item.Name, MainViewModel.GetInstance().FilePath)
                }
            };
            Services.SqliteDatabase.GetInstance().ExecuteSqlWithParameters(q_, pars);
        }

        public static void DeleteTemplate(Guid key)
        {
            const string q_ = "DELETE FROM `templates` WHERE `id`=@id";
            var pars = new System.Collections.Specialized.NameValueCollection { { "@id", key.ToString() } };
            Services.SqliteDatabase.GetInstance().ExecuteSqlWithParameters(q_, pars);
        }

        public static int CountTemplates()
        {
            const string q_ = "SELECT COUNT(`id`) AS `cnt` FROM `templates`";
            var dt = Services.SqliteDatabase.GetInstance().QueryTable(q_, null);

            if (0 < dt.Rows.Count)
                return Services.DataRowExtensions.GetInt(dt.Rows[0], 0);

            return 0;
        }

        public static void ReplaceTemplateNameText(string source_lang_uid, string destination_lang_uid)
        {
            const string q_1 = "SELECT `id`, `name` FROM `templates`";
            var pars = new System.Collections.Specialized.NameValueCollection();

            foreach (System.Data.DataRow r in Services.SqliteDatabase.GetInstance().QueryTable(q_1, pars).Rows)
            {
                Guid id = Services.DataRowExtensions.GetGuid(r, 0);
                string name = Cipher.Decrypt(Services.DataRowExtensions.GetString(r, 1), source_lang_uid);

                const string q_2 = "UPDATE `templates` SET `name`=@name WHERE `id`=@id";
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
