/*
 * Keeps attached files in the `files` table. File name and content are encrypted with
 * MainViewModel.GetInstance().FilePath as the key, while the size is stored unencrypted. Name and
 * size can be read without touching the blob, which goes through SqliteDatabase's blob helpers
 * rather than the ordinary string parameters. ReplaceFileNames re-encrypts both the name and the
 * content of every row when the key changes.
 */
using RenneVan;
using System;
using System.Data;

using PasswordManager.Services;
using DataRowExtensions = PasswordManager.Services.DataRowExtensions;

namespace PasswordManager.Data.Repositories
{
    public class FilesRepos
    {

        /// <summary>
        /// Reads only name and size, leaving the blob unread. With no matching row, an empty
        /// StoredFile with no Id is returned, never null.
        /// </summary>
        public static StoredFile itemDescriptionById(Guid id)
        {
            System.Collections.Specialized.NameValueCollection args =
                new System.Collections.Specialized.NameValueCollection();
            args.Add("@id", id.ToString());
            string sql = "SELECT `file_name`, `file_size` FROM `files` WHERE `id`=@id";

            StoredFile file = new StoredFile();
            DataTable dt = SqliteDatabase.GetInstance().QueryTable(sql, args);
            if (0 < (dt.Rows.Count))
            {
                DataRow row = dt.Rows[0];
                file.Id = id;
                file.FileName = Cipher.Decrypt(DataRowExtensions.GetString(row, 0), MainViewModel.GetInstance().FilePath);
                file.Size = DataRowExtensions.GetLong(row, 1);
            }
            return file;
        }

        /// <summary>
        /// Runs the same name-and-size query as itemDescriptionById, then a second query for the
        /// `data` blob, which is decrypted into Content. The blob query runs even when the first
        /// query found no row, and in that case Id stays unset.
        /// </summary>
        public static StoredFile GetFileById(Guid id)
        {
            System.Collections.Specialized.NameValueCollection args =
                new System.Collections.Specialized.NameValueCollection();
            args.Add("@id", id.ToString());
            string sql = "SELECT `file_name`, `file_size` FROM `files` WHERE `id`=@id";

            StoredFile file = new StoredFile();
            DataTable dt = SqliteDatabase.GetInstance().QueryTable(sql, args);
            if (0 < (dt.Rows.Count))
            {
                DataRow row = dt.Rows[0];
                file.Id = id;
                file.FileName = Cipher.Decrypt(DataRowExtensions.GetString(row, 0), MainViewModel.GetInstance().FilePath);
                file.Size = DataRowExtensions.GetLong(row, 1);
            }
            // args still holds @id, so it is reused for the blob query.
            sql = "SELECT `data` FROM `files` WHERE `id`=@id";
            file.Content = SqliteDatabase.GetInstance().selectBlobWithReader(sql, args);
            file.Content = Cipher.DecryptBytes(file.Content, MainViewModel.GetInstance().FilePath);
            return file;
        }

        /// <summary>
        /// The size comes from file.Size as given, not from the length of Content. Content is
        /// encrypted before being passed as the blob.
        /// </summary>
        public static void InsertFile(StoredFile file)
        {
            string sql = "INSERT INTO `files` (`id`, `data`, `file_name`, `file_size`) VALUES (@id, @data, @file_name, @file_size)";
            System.Collections.Specialized.NameValueCollection args =
                new System.Collections.Specialized.NameValueCollection();
            args.Add("@id", file.Id.ToString());
            args.Add("@file_name", Cipher.Encrypt(file.FileName, MainViewModel.GetInstance().FilePath));
            // The size is stored as the long's decimal string, for example 2048 becomes "2048".
            args.Add("@file_size", file.Size.ToString());
            byte[] data = Cipher.EncryptBytes(file.Content, MainViewModel.GetInstance().FilePath);
            // The encrypted bytes are handed to updateBlob separately and bound to the "@data"
            // placeholder in the INSERT.
            SqliteDatabase.GetInstance().updateBlob(sql, args, "@data", data);
        }
        /// <summary>
        /// Removes the whole row, blob included. An id that isn't present changes nothing.
        /// </summary>
        public static void DeleteFile(System.Guid fileId)
        {
            string sql = "DELETE FROM `files` WHERE `id`=@id";
            System.Collections.Specialized.NameValueCollection args =
                new System.Collections.Specialized.NameValueCollection();
            args.Add("@id", fileId.ToString());
            SqliteDatabase.GetInstance().ExecuteSqlWithParameters(sql, args);
        }

        /// <summary>
        /// Rotates the key one row at a time. The name is decrypted with oldKey and re-encrypted
        /// with newKey, then the blob is read, decrypted with oldKey, encrypted with newKey and
        /// written back. Each row costs two UPDATEs and one extra SELECT.
        /// </summary>
        public static void ReplaceFileNames(string oldKey, string newKey)
        {
            string sql = "SELECT `id`, `file_name` FROM `files`";
            System.Collections.Specialized.NameValueCollection args =
                new System.Collections.Specialized.NameValueCollection();
            DataTable dt = SqliteDatabase.GetInstance().QueryTable(sql, args);
            foreach (DataRow row in dt.Rows)
            {
                System.Guid id = DataRowExtensions.GetGuid(row, 0);
                string name = Cipher.Decrypt(DataRowExtensions.GetString(row, 1), oldKey);
                sql = "UPDATE `files` SET `file_name`=@file_name WHERE `id`=@id";
                System.Collections.Specialized.NameValueCollection args2 = new System.Collections.Specialized.NameValueCollection();
                args2.Add("@id", id.ToString());
                args2.Add("@file_name", Cipher.Encrypt(name, newKey));
                SqliteDatabase.GetInstance().ExecuteSqlWithParameters(sql, args2);

                // args3 holds only @id and serves both the blob read and the following blob write.
                sql = "SELECT `data` FROM `files` WHERE `id`=@id";
                System.Collections.Specialized.NameValueCollection args3 = new System.Collections.Specialized.NameValueCollection();
                args3.Add("@id", id.ToString());
                byte[] data = SqliteDatabase.GetInstance().selectBlobWithReader(sql, args3);
                data = Cipher.DecryptBytes(data, oldKey);
                data = Cipher.EncryptBytes(data, newKey);
                sql = "UPDATE `files` SET `data`=@data WHERE `id`=@id";
                SqliteDatabase.GetInstance().updateBlob(sql, args3, "@data", data);
            }
        }
   
    }

}
