/*
 * Stores and loads feed channels in the SQLite `channels` table through SqliteDatabase.sqlite.
 * Every value is bound as a named parameter in a NameValueCollection, and every Guid is bound as
 * its ToString text. Reads turn each row into a Channel whose parentObject is the Folder the
 * caller passed in. writeChannel is the upsert path: it looks the id up with readChannel, then
 * calls insertChannel or updateChannel.
 */
using System;
using System.Data;
using RSSReader.Data;
using RSSReader.Services.Extensions;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace RSSReader.Services.Repositories
{
    /// <summary>
    /// Channels CRUD Operations
    /// </summary>
    public class ChannelRepository
    {
        #region - Operations read CRUD for channels -
        /// <summary>
        /// Channel - Select
        /// </summary>
        public static List<Channel> readChannels(Folder parentFolder)
        {
            // A null folder becomes Guid.Empty, so the query returns only channels whose folder_id
            // holds that id's text, not every channel.
            Guid parentFolderId = (parentFolder != null) ? parentFolder.itemId : Guid.Empty;

            string sql = "SELECT `id`,`title`,`folder_id`,`url`,`image` FROM `channels` WHERE `folder_id`=@folder_id ORDER BY `title`";

            NameValueCollection nvc = new NameValueCollection();
            // Ids are compared as text, so a row matches only if its folder_id was written in the
            // same ToString form, as insertChannel and updateChannel do.
            nvc.Add("@folder_id", parentFolderId.ToString());

            List<Channel> channels = new List<Channel>();

            DataTable dt = SqliteDatabase.sqlite.executeSqlSelect(sql, nvc);
            foreach (DataRow r in dt.Rows)
            {
                // Columns are read by their position in the SELECT list. Index 2 (folder_id) is
                // skipped, and parentObject comes from the argument, so reordering the columns
                // means updating these indexes.
                channels.Add(new Channel() { 
                    itemId = r.GetGuid(0),
                    itemTitle = r.GetString(1), 
                    parentObject = parentFolder,
                    dataFeedUrl = r.GetString(3),
                    imageUrl = r.GetString(4)
                });
            }

            return channels;
        }

        /// <summary>
        /// Channel. - Select
        /// </summary>
        public static Channel readChannel(Guid channelId, Folder parentFolder)
        {
            // The row is matched on id alone; parentFolder only becomes parentObject on the result
            // and does not filter the row.
            string sql = "SELECT `id`,`title`,`folder_id`,`url`,`image` FROM `channels` WHERE `id`=@id";

            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("@id", channelId.ToString());

            DataTable dt = SqliteDatabase.sqlite.executeSqlSelect(sql, nvc);
            // Only the first row is used. When there is no row, null is returned, which
            // writeChannel takes as "not stored yet".
            if (0 < dt.Rows.Count)
            {
                var r = dt.Rows[0];
                return new Channel()
                {
                    itemId = r.GetGuid(0),
                    itemTitle = r.GetString(1),
                    parentObject = parentFolder,
                    dataFeedUrl = r.GetString(3),
                    imageUrl = r.GetString(4)
                };
            }

            return null;
        }
        #endregion

        #region - Operations write CRUD for channels -
        /// <summary>
        /// Channel. - Insert or Update
        /// </summary>
        public static void writeChannel(Channel externalChannel, Folder parentFolder)
        {
            // parentFolder only passes through to readChannel; the folder that gets stored comes
            // from externalChannel.parentId.
            var localChannel = readChannel(externalChannel.itemId, parentFolder);
            if (null == localChannel)
            {
                insertChannel(externalChannel);
                return;
            }

            updateChannel(externalChannel);
        }

        /// <summary>
        /// Channel. - Insert
        /// </summary>
        public static void insertChannel(Channel externalChannel)
        {
            string sql = "INSERT INTO `channels` (`id`,`title`,`folder_id`,`url`,`image`) VALUES (@id, @title, @folder_id, @url, @image)";

            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("@id", externalChannel.itemId.ToString());
            nvc.Add("@title", externalChannel.itemTitle);
            nvc.Add("@folder_id", externalChannel.parentId.ToString());
            nvc.Add("@url", externalChannel.dataFeedUrl);
            nvc.Add("@image", externalChannel.imageUrl);
            SqliteDatabase.sqlite.executeSqlWithParams(sql, nvc);
        }

        /// <summary>
        /// Channel. - Update
        /// </summary>
        public static void updateChannel(Channel externalChannel)
        {
            // Every column except id is overwritten, so this call can also move a channel to
            // another folder.
            string sql = "UPDATE `channels` SET `title`=@title, `folder_id`=@folder_id, `url`=@url, `image`=@image WHERE `id`=@id";

            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("@id", externalChannel.itemId.ToString());
            nvc.Add("@title", externalChannel.itemTitle);
            nvc.Add("@folder_id", externalChannel.parentId.ToString());
            nvc.Add("@url", externalChannel.dataFeedUrl);
            nvc.Add("@image", externalChannel.imageUrl);
            SqliteDatabase.sqlite.executeSqlWithParams(sql, nvc);
        }

        /// <summary>
        /// Channel. - Delete
        /// </summary>
        internal static void deleteChannel(Guid channelId)
        {
            // This touches the channels table only; the rows in items that carry this channel_id
            // are removed by ItemRepository.deleteItemsByChannel.
            string sql = "DELETE FROM `channels` WHERE `id`=@id";

            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("@id", channelId.ToString());
            SqliteDatabase.sqlite.executeSqlWithParams(sql, nvc);
        }
        #endregion
    }
}
