using RenneVan;
using System;
using System.Collections.Generic;

namespace PasswordManager.Data.Repositories
{
    public class TemplateSectionRepository
    {
        public static List<Section> GetAllSections(Vault template)
        {
            const string q_ = "SELECT `id`, `name`, `order` FROM `template_sections` WHERE `template_id`=@template_id";
            var pars = new System.Collections.Specialized.NameValueCollection { { "@template_id", template.Id.ToString() } };

            var ret = new List<Section>();
            foreach (System.Data.DataRow r in Services.SqliteDatabase.GetInstance().QueryTable(q_, pars).Rows)
            {
                ret.Add(new Section()
                {
                    Id = Services.DataRowExtensions.GetGuid(r, 0),
                    Name = Cipher.Decrypt(Services.DataRowExtensions.GetString(r, 1), MainViewModel.GetInstance().FilePath),
                    Position = Services.DataRowExtensions.GetInt(r, 2),
                    Vault = template
                });
            }

            return ret;
        }

        public static Section GetSectionById(Vault template, Guid key)
        {
            const string q_ = "SELECT `id`, `name`, `order` FROM `template_sections` WHERE `id`=@id";
            var pars = new System.Collections.Specialized.NameValueCollection { { "@id", key.ToString() } };
            var dt = Services.SqliteDatabase.GetInstance().QueryTable(q_, pars);

            if (0 < dt.Rows.Count)
            {
                var r = dt.Rows[0];
                return new Section
                {
                    Id = Services.DataRowExtensions.GetGuid(r, 0),
                    Name = Cipher.Decrypt(Services.DataRowExtensions.GetString(r, 1),
                        MainViewModel.GetInstance().FilePath),
                    Position = Services.DataRowExtensions.GetInt(r, 2),
                    Vault = template
                };
            }

            return null;
        }

        public static void UpdateSection(Section item)
        {
            const string q_ = "UPDATE `template_sections` SET `name`=@name, `order`=@order, `template_id`=@template_id WHERE `id`=@id";
            var pars = new System.Collections.Specialized.NameValueCollection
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
            Services.SqliteDatabase.GetInstance().ExecuteSqlWithParameters(q_, pars);
        }

        public static void InsertSection(Section item)
        {
            const string q_ = "INSERT INTO `template_sections` (`id`, `name`, `order`, `template_id`) VALUES (@id, @name, @order, @template_id)";
            var pars = new System.Collections.Specialized.NameValueCollection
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
            Services.SqliteDatabase.GetInstance().ExecuteSqlWithParameters(q_, pars);
        }

        public static void DeleteSection(Guid key)
        {
            const string q_ = "DELETE FROM `template_sections` WHERE `id`=@id";
            var pars = new System.Collections.Specialized.NameValueCollection { { "@id", key.ToString() } };
            Services.SqliteDatabase.GetInstance().ExecuteSqlWithParameters(q_, pars);
        }

        public static int CountSections()
        {
            const string q_ = "SELECT COUNT(`id`) AS `cnt` FROM `template_sections`";
            var dt = Services.SqliteDatabase.GetInstance().QueryTable(q_, null);

            if (0 < dt.Rows.Count)
                return Services.DataRowExtensions.GetInt(dt.Rows[0], 0);

            return 0;
        }

        public static void ReplaceSectionNameText(string source_lang_uid, string destination_lang_uid)
        {
            const string q_1 = "SELECT `id`, `name` FROM `template_sections`";
            var pars = new System.Collections.Specialized.NameValueCollection();

            foreach (System.Data.DataRow r in Services.SqliteDatabase.GetInstance().QueryTable(q_1, pars).Rows)
            {
                Guid id = Services.DataRowExtensions.GetGuid(r, 0);
                string name = Cipher.Decrypt(Services.DataRowExtensions.GetString(r, 1), source_lang_uid);

                const string q_2 = "UPDATE `template_sections` SET `name`=@name WHERE `id`=@id";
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
