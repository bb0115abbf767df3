/*
 * Keeps the folder tree in the SQLite `folders` table, where each row names its parent through
 * parent_id and Guids are bound as text. readFolders lists one level of the tree sorted by name
 * and attaches the caller's Folder as parentObject of each result. writeFolder upserts: it checks
 * readFolder for the id, then calls insertFolder or updateFolder.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Collections.Specialized;
using RSSReader.Data;
using RSSReader.Services.Extensions;

namespace RSSReader.Services.Repositories
{
    /// <summary>
    /// Folders CRUD Operations
    /// </summary>
    public class FolderRepository
    {
        #region - Operations read CRUD for folders -
        /// <summary>
        /// Folder - Select
        /// </summary>
        public static List<Folder> readFolders(Folder parentFolder = null)
        {
            // With the default null parent the id becomes Guid.Empty, so the call lists the
            // folders whose parent_id holds that value's text.
            Guid parentFolderId = (parentFolder == null) ? Guid.Empty : parentFolder.itemId;

            string sql = "SELECT `id`,`name`,`parent_id` FROM `folders` WHERE `parent_id`=@parent_id ORDER BY `name`";

            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("@parent_id", parentFolderId.ToString());
        
            List<Folder> folders = new List<Folder>();

            // An empty result gives an empty list, never null.
            DataTable dt = SqliteDatabase.sqlite.executeSqlSelect(sql, nvc);
            foreach(DataRow r in dt.Rows)
            {
                // Only id and name are read, by position; parentObject is taken from the argument
                // rather than from parent_id at index 2.
                folders.Add(new Folder() { itemId = r.GetGuid(0), itemTitle = r.GetString(1), parentObject = parentFolder });
            }

            return folders;
        }

        /// <summary>
        /// Folder. - Select
        /// </summary>
        public static Folder readFolder(Guid folderId, Folder parentFolder)
        {
            // The row is looked up by id only; parentFolder does not filter and only becomes
            // parentObject on the result.
            string sql = "SELECT `id`,`name`,`parent_id` FROM `folders` WHERE `id`=@id";

            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("@id", folderId.ToString());

            DataTable dt = SqliteDatabase.sqlite.executeSqlSelect(sql, nvc);
            if(0 < dt.Rows.Count)
            {
                var r = dt.Rows[0];
                return new Folder() { itemId = r.GetGuid(0), itemTitle = r.GetString(1), parentObject = parentFolder };
            }

            return null;
        }
        #endregion

        #region - Operations write CRUD for folders -
        /// <summary>
        /// Folder. - Insert or Update
        /// </summary>
        public static void writeFolder(Folder externalFolder, Folder parentFolder)
        {
            // A null from readFolder means no row has this id, so the folder is inserted;
            // otherwise name and parent_id are overwritten.
            var localFolder = readFolder(externalFolder.itemId, parentFolder);
            if (null == localFolder)
            {
                insertFolder(externalFolder);
                return;
            }

            updateFolder(externalFolder);
        }

        /// <summary>
        /// Folder. - Insert
        /// </summary>
        public static void insertFolder(Folder externalFolder)
        {
            string sql = "INSERT INTO `folders` (`id`,`name`, `parent_id`) VALUES (@id, @name, @parent_id)";

            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("@id", externalFolder.itemId.ToString());
            nvc.Add("@name", externalFolder.itemTitle);
            // parent_id comes from the folder's own parentId, not from writeFolder's parentFolder
            // argument.
            nvc.Add("@parent_id", externalFolder.parentId.ToString());
            SqliteDatabase.sqlite.executeSqlWithParams(sql, nvc);
        }

        /// <summary>
        /// Folder. - Update
        /// </summary>
        public static void updateFolder(Folder externalFolder)
        {
            // Because parent_id is rewritten as well, this call can move a folder under another
            // parent.
            string sql = "UPDATE `folders` SET `name`=@name, `parent_id`=@parent_id WHERE `id`=@id";

            NameValueCollection nvc = new NameValueCollection() {
                { "@id", externalFolder.itemId.ToString() },
                { "@name", externalFolder.itemTitle },
                { "@parent_id", externalFolder.parentId.ToString() }
            };
            SqliteDatabase.sqlite.executeSqlWithParams(sql, nvc);
        }

        /// <summary>
        /// Folder. - Delete
        /// </summary>
        internal static void deleteFolder(Guid folderId)
        {
            // Only this row is deleted; child folders and channels that name this id as their
            // parent are not touched by this statement.
            string sql = "DELETE FROM `folders` WHERE `id`=@id";

            NameValueCollection nvc = new NameValueCollection() {
                { "@id", folderId.ToString() }
            };
            SqliteDatabase.sqlite.executeSqlWithParams(sql, nvc);
        }
        #endregion
    }
}
