/*
 * Reads and writes rows of the SQLite template_fields table as FieldEditData objects, keeping the
 * name, type, enums and description columns encrypted by Cipher while id, parent_id and
 * is_required stay plain. Most methods pass the current MainViewModel FilePath to Cipher as the
 * key argument. Reads go through SqliteDatabase.QueryTable and decrypt each text column by its
 * ordinal position, while Insert and Update encrypt the same four values before calling
 * ExecuteSqlWithParameters. ReplaceFieldText is the one method that takes explicit keys: it
 * decrypts every row with the old key and rewrites it with the new one, so it must run while the
 * stored data is still under oldKey.
 */
using RenneVan;
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Data;
using PasswordManager.Services;
using DataRowExtensions = PasswordManager.Services.DataRowExtensions;

namespace PasswordManager.Data.Repositories
{
    public class TemplateFieldRepository
    {
        /// <summary>
        /// Returns every field whose parent_id equals section.Id, or an empty list when none match;
        /// each item holds the Section instance passed in rather than one loaded from the database.
        /// </summary>
        public static List<FieldEditData> GetAllByParent(Section section)
        {
            // The column order in this SELECT must match the ordinals 0 to 5 read below, or values
            // land in the wrong properties.
            string query = "SELECT `id`, `name`, `type`, `enums`, `description`, `is_required` FROM `template_fields` WHERE `parent_id`=@parent_id";
            NameValueCollection parameters = new NameValueCollection();
            parameters.Add("@parent_id", section.Id.ToString());

            List<FieldEditData> result = new List<FieldEditData> { };
            foreach (DataRow row in SqliteDatabase.GetInstance().QueryTable(query, parameters).Rows)
            {
                // Name, ContentType, Options and Note are decrypted with FilePath fetched again
                // for each column, and is_required is read through GetBool from its plain stored
                // value.
                result.Add(new FieldEditData
                {
                    FieldId = DataRowExtensions.GetGuid(row, 0),
                    Name = Cipher.Decrypt(DataRowExtensions.GetString(row, 1), MainViewModel.GetInstance().FilePath),
                    ContentType = Cipher.Decrypt(DataRowExtensions.GetString(row, 2), MainViewModel.GetInstance().FilePath),
                    Section = section,
                    Options = Cipher.Decrypt(DataRowExtensions.GetString(row, 3), MainViewModel.GetInstance().FilePath),
                    Note = Cipher.Decrypt(DataRowExtensions.GetString(row, 4), MainViewModel.GetInstance().FilePath),
                    IsRequired = DataRowExtensions.GetBool(row, 5)
                });
            }
            return result;
        }

        /// <summary>
        /// Looks up by id only; the section is not part of the filter and is just copied into
        /// Section, so a field belonging to another section is still returned. Returns null when
        /// no row matches.
        /// </summary>
        public static FieldEditData GetById(Section section, Guid fieldId)
        {
            // Uses the same column order as GetAllByParent, so the ordinals 0 to 5 below read the
            // same fields.
            string query = "SELECT `id`, `name`, `type`, `enums`, `description`, `is_required` FROM `template_fields` WHERE `id`=@id";
            NameValueCollection parameters = new NameValueCollection();
            parameters.Add("@id", fieldId.ToString());

            DataTable dt = SqliteDatabase.GetInstance().QueryTable(query, parameters);
            // If several rows shared one id, only the first would be returned.
            if (0 < dt.Rows.Count)
            {
                DataRow row = dt.Rows[0];
                return new FieldEditData
                {
                    FieldId = DataRowExtensions.GetGuid(row, 0),
                    Name = Cipher.Decrypt(DataRowExtensions.GetString(row, 1), MainViewModel.GetInstance().FilePath),
                    ContentType = Cipher.Decrypt(DataRowExtensions.GetString(row, 2), MainViewModel.GetInstance().FilePath),
                    Section = section,
                    Options = Cipher.Decrypt(DataRowExtensions.GetString(row, 3), MainViewModel.GetInstance().FilePath),
                    Note = Cipher.Decrypt(DataRowExtensions.GetString(row, 4), MainViewModel.GetInstance().FilePath),
                    IsRequired = DataRowExtensions.GetBool(row, 5)
                };
            }
            return null;
        }

        /// <summary>
        /// Overwrites every column, including parent_id from SectionId, so a field can be moved to
        /// another parent here. A missing id changes no rows.
        /// </summary>
        public static void Update(FieldEditData field)
        {
            string query = "UPDATE `template_fields` SET `name`=@name, `parent_id`=@parent_id, `type`=@type, `enums`=@enums, `description`=@description, `is_required`=@is_required WHERE `id`=@id";
            NameValueCollection parameters = new NameValueCollection();
            parameters.Add("@id", field.FieldId.ToString());
            parameters.Add("@name", Cipher.Encrypt(field.Name, MainViewModel.GetInstance().FilePath));
            parameters.Add("@parent_id", field.SectionId.ToString());
            parameters.Add("@type", Cipher.Encrypt(field.ContentType, MainViewModel.GetInstance().FilePath));
            parameters.Add("@enums", Cipher.Encrypt(field.Options, MainViewModel.GetInstance().FilePath));
            parameters.Add("@description", Cipher.Encrypt(field.Note, MainViewModel.GetInstance().FilePath));
            // Stored as the strings 1 and 0, the form that GetBool reads back in the select
            // methods.
            parameters.Add("@is_required", field.IsRequired ? "1" : "0");
            SqliteDatabase.GetInstance().ExecuteSqlWithParameters(query, parameters);
        }

        /// <summary>
        /// Adds a row with the caller's FieldId as its id, so that Guid must be set before the
        /// call; the text columns are encrypted exactly as in Update so that the read methods can
        /// decrypt them.
        /// </summary>
        public static void Insert(FieldEditData field)
        {
            string query = "INSERT INTO `template_fields` (`id`, `name`, `parent_id`, `type`, `enums`, `description`, `is_required`) VALUES (@id, @name, @parent_id, @type, @enums, @description, @is_required)";
            NameValueCollection parameters = new NameValueCollection();
            parameters.Add("@id", field.FieldId.ToString());
            parameters.Add("@name", Cipher.Encrypt(field.Name, MainViewModel.GetInstance().FilePath));
            parameters.Add("@parent_id", field.SectionId.ToString());
            parameters.Add("@type", Cipher.Encrypt(field.ContentType, MainViewModel.GetInstance().FilePath));
            parameters.Add("@enums", Cipher.Encrypt(field.Options, MainViewModel.GetInstance().FilePath));
            parameters.Add("@description", Cipher.Encrypt(field.Note, MainViewModel.GetInstance().FilePath));
            parameters.Add("@is_required", field.IsRequired ? "1" : "0");
            SqliteDatabase.GetInstance().ExecuteSqlWithParameters(query, parameters);
        }

        /// <summary>
        /// Removes only the row with this id; an unknown id removes nothing.
        /// </summary>
        public static void Delete(Guid fieldId)
        {
            string query = "DELETE FROM `template_fields` WHERE `id`=@id";
            NameValueCollection parameters = new NameValueCollection();
            parameters.Add("@id", fieldId.ToString());
            SqliteDatabase.GetInstance().ExecuteSqlWithParameters(query, parameters);
        }

        /// <summary>
        /// Counts every template field across all parents, not just one section.
        /// </summary>
        public static int Count()
        {
            string query = "SELECT COUNT(`id`) AS `cnt` FROM `template_fields`";

            DataTable dt = SqliteDatabase.GetInstance().QueryTable(query, null);
            // COUNT yields a single row even for an empty table, so an empty table gives 0 from
            // that row; the fallback covers a result with no rows at all.
            if (0 < dt.Rows.Count)
            {
                return DataRowExtensions.GetInt(dt.Rows[0], 0);
            }

            return 0;
        }

        /// <summary>
        /// Re-encrypts the four text columns of every row from oldKey to newKey, leaving id,
        /// parent_id and is_required untouched. Each row is rewritten by its own statement right
        /// after it is read, so if a decrypt or encrypt throws partway, rows already handled stay
        /// under newKey while the rest remain under oldKey.
        /// </summary>
        public static void ReplaceFieldText(string oldKey, string newKey)
        {
            string query = "SELECT `id`, `name`, `type`, `enums`, `description` FROM `template_fields`";

            // An empty parameter collection is passed because the SELECT has no placeholders.
            NameValueCollection parameters = new NameValueCollection();
            foreach (DataRow row in SqliteDatabase.GetInstance().QueryTable(query, parameters).Rows)
            {
                Guid id = DataRowExtensions.GetGuid(row, 0);
                string name = Cipher.Decrypt(DataRowExtensions.GetString(row, 1), oldKey);
                string type = Cipher.Decrypt(DataRowExtensions.GetString(row, 2), oldKey);
                string enums = Cipher.Decrypt(DataRowExtensions.GetString(row, 3), oldKey);
                string description = Cipher.Decrypt(DataRowExtensions.GetString(row, 4), oldKey);

                // Reassigning query here does not affect the loop, which enumerates the DataTable
                // that QueryTable already returned when the foreach began.
                query = "UPDATE `template_fields` SET `name`=@name, `type`=@type, `enums`=@enums, `description`=@description WHERE `id`=@id";
                NameValueCollection updateParameters = new NameValueCollection();
                updateParameters.Add("@id", id.ToString());
                updateParameters.Add("@name", Cipher.Encrypt(name, newKey));
                updateParameters.Add("@type", Cipher.Encrypt(type, newKey));
                updateParameters.Add("@enums", Cipher.Encrypt(enums, newKey));
                updateParameters.Add("@description", Cipher.Encrypt(description, newKey));

                SqliteDatabase.GetInstance().ExecuteSqlWithParameters(query, updateParameters);
            }
        }
    }
}
