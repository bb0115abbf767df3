/*
 * Persists news items in the SQLite `items` table, one row per item keyed by id and linked to its
 * channel through channel_id. Dates are stored as DateTime tick counts and flags as "1"/"0".
 * Missing text is stored as an empty string, and missing categories as "[]". readItems returns a
 * channel's items not flagged is_deleted, newest published first. readItem fetches one row by id
 * whatever its flag and also registers it in the channel's dataNews. writeItem uses readItem to
 * choose between insertItem and updateItem.
 */
using System;
using System.Data;
using RSSReader.Data;
using RSSReader.Services.Extensions;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace RSSReader.Services.Repositories
{
    /// <summary>
    /// Items CRUD Operations
    /// </summary>
    public class ItemRepository
    {
        #region - Operations read CRUD for items -
        /// <summary>
        /// Item - Select
        /// </summary>
        public static List<NewsItem> readItems(Channel channel)
        {
            // The order of this column list fixes the indexes used below: 2 is date_time, 6 and 7
            // are the flags, and 12 is published.
            string sql = "SELECT `id`,`channel_id`, `date_time`, `title`, `content`, `description`, `is_deleted`, `is_reader`,`hash`,`link`,`author`, `categories`,`published` "; 
            // Rows with is_deleted=1 stay in the table but are left out here; readItem does not
            // apply this filter.
            sql +=" FROM `items` WHERE `channel_id`=@channel_id AND `is_deleted`=0 ORDER BY `published` DESC";

            NameValueCollection nvc = new NameValueCollection();
            // channel must not be null, since its itemId is dereferenced here; readItem, by
            // contrast, accepts a null channel.
            nvc.Add("@channel_id", channel.itemId.ToString());
        
            List<NewsItem> items = new List<NewsItem>();

            DataTable dt = SqliteDatabase.sqlite.executeSqlSelect(sql, nvc);
            foreach (DataRow r in dt.Rows)
            {
                // date_time holds a tick count, so new DateTime(ticks) rebuilds the value with an
                // unspecified Kind; for example, 10,000,000 ticks is one second after
                // DateTime.MinValue. The published column, written as ticks, is read with
                // GetString into dataPublishedDateString.
                items.Add(new NewsItem() {
                    dataId = r.GetGuid(0),
                    dataChannel = channel,
                    dataDateTime = new DateTime(r.GetLong(2)),
                    dataTitle = r.GetString(3),
                    dataContent = r.GetString(4),
                    dataDescription = r.GetString(5),
                    isDeleted = r.GetBool(6),
                    isReaded = r.GetBool(7),
                    dataHash = r.GetString(8),
                    dataLink = r.GetString(9),
                    dataAuthor = r.GetString(10),
                    dataCategories = r.GetString(11),
                    dataPublishedDateString = r.GetString(12),
                });
            }

            return items;
        }

        /// <summary>
        /// Item. - Select
        /// </summary>
        public static NewsItem readItem(Guid itemId, Channel channel)
        {
            string sql = "SELECT `id`,`channel_id`, `date_time`, `title`, `content`, `description`, `is_deleted`, `is_reader`,`hash`,`link`,`author`, `categories`,`published` FROM `items` WHERE `id`=@id";

            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("@id", itemId.ToString());

            DataTable dt = SqliteDatabase.sqlite.executeSqlSelect(sql, nvc);
            // Only the first matching row is used. When there is no row, null is returned and
            // channel.dataNews is left unchanged.
            if(0 < dt.Rows.Count)
            {
                var r = dt.Rows[0];
                NewsItem item = new NewsItem()
                {
                    dataId = r.GetGuid(0),
                    dataChannel = channel,
                    dataDateTime = new DateTime(r.GetLong(2)),
                    dataTitle = r.GetString(3),
                    dataContent = r.GetString(4),
                    dataDescription = r.GetString(5),
                    isDeleted = r.GetBool(6),
                    isReaded = r.GetBool(7),
                    dataHash = r.GetString(8),
                    dataLink = r.GetString(9),
                    dataAuthor = r.GetString(10),
                    dataCategories = r.GetString(11),
                    dataPublishedDateString = r.GetString(12),
                };

                // A successful read appends the item to channel.dataNews unless the channel already
                // lists that id.
                if (null != channel && !channel.dataNews.Any(x => x.dataId == item.dataId))
                    channel.dataNews.Add(item);

                return item;
            }

            return null;
        }

        /// <summary>
        /// Item. - Select
        /// </summary>
        internal static bool isExistsByHash(string hash)
        {
            // Only existence matters, so only id is selected; one or more matching rows give true.
            string sql = "SELECT `id` FROM `items` WHERE `hash`=@hash";

            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("@hash", hash);

            DataTable dt = SqliteDatabase.sqlite.executeSqlSelect(sql, nvc);
            if (0 < dt.Rows.Count)
            {
                return true;
            }

            return false;
        }
        #endregion

        #region - Operations write CRUD for items -
        /// <summary>
        /// Item. - Insert or Update
        /// </summary>
        public static void writeItem(NewsItem dataNews, Channel channel)
        {
            // This lookup also adds the found item to channel.dataNews when it is not listed yet.
            var localNews = readItem(dataNews.dataId, channel);
            // No row with this id means a new item. An existing row is overwritten in full by
            // updateItem, using the caller's values, not the ones just read.
            if (null == localNews)
            {
                insertItem(dataNews);
                return;
            }

            updateItem(dataNews);
        }

        /// <summary>
        /// Item. - Insert
        /// </summary>
        public static void insertItem(NewsItem dataNews)
        {
            string sql = "INSERT INTO `items` (`id`,`channel_id`, `date_time`, `title`, `content`, `description`, `is_deleted`, `is_reader`, `hash`, `link`, `author`, `categories`, `published`) VALUES (@id, @channel_id, @date_time, @title, @content, @description, @is_deleted, @is_reader, @hash, @link, @author, @categories, @published)";

            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("@id", dataNews.dataId.ToString());
            // When there is no channel, the null-conditional yields null for channel_id instead of
            // throwing.
            nvc.Add("@channel_id", dataNews.dataChannel?.itemId.ToString());
            // Ticks are stored as a decimal string, the same value readItems turns back into a
            // DateTime.
            nvc.Add("@date_time", dataNews.dataDateTime.Ticks.ToString());
            nvc.Add("@title", dataNews.dataTitle ?? "");
            nvc.Add("@content", dataNews.dataContent ?? "");
            nvc.Add("@description", dataNews.dataDescription ?? "");
            // Flags are written as "1"/"0", which the is_deleted=0 filter in readItems relies on.
            nvc.Add("@is_deleted", dataNews.isDeleted ? "1" : "0");
            nvc.Add("@is_reader", dataNews.isReaded ? "1" : "0");
            // hash is the only text value bound without a fallback, so a null hash is passed on as
            // null.
            nvc.Add("@hash", dataNews.dataHash);
            nvc.Add("@link", dataNews.dataLink ?? "");
            nvc.Add("@author", dataNews.dataAuthor ?? "");
            // Missing categories are stored as "[]" rather than as an empty string.
            nvc.Add("@categories", dataNews.dataCategories ?? "[]");
            // published is stored as ticks of dataPublishedDate, while reads load this column into
            // dataPublishedDateString.
            nvc.Add("@published", dataNews.dataPublishedDate.Ticks.ToString());
            SqliteDatabase.sqlite.executeSqlWithParams(sql, nvc);
        }

        /// <summary>
        /// Item. - Update
        /// </summary>
        public static void updateItem(NewsItem dataNews)
        {
            // Every column except id is rewritten with the same value mapping as insertItem,
            // including channel_id, so this call can reassign an item to another channel.
            string sql = "UPDATE `items` SET `channel_id`=@channel_id, `date_time`=@date_time, `title`=@title, `content`=@content, `description`=@description, `is_deleted`=@is_deleted, `is_reader`=@is_reader, `hash`=@hash, `link`=@link, `author`=@author, `categories`=@categories, `published`=@published WHERE `id`=@id";

            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("@id", dataNews.dataId.ToString());
            nvc.Add("@channel_id", dataNews.dataChannel?.itemId.ToString());
            nvc.Add("@date_time", dataNews.dataDateTime.Ticks.ToString());
            nvc.Add("@title", dataNews.dataTitle ?? "");
            nvc.Add("@content", dataNews.dataContent ?? "");
            nvc.Add("@description", dataNews.dataDescription ?? "");
            nvc.Add("@is_deleted", dataNews.isDeleted ? "1" : "0");
            nvc.Add("@is_reader", dataNews.isReaded ? "1" : "0");
            nvc.Add("@hash", dataNews.dataHash);
            nvc.Add("@link", dataNews.dataLink ?? "");
            nvc.Add("@author", dataNews.dataAuthor ?? "");
            nvc.Add("@categories", dataNews.dataCategories ?? "[]");
            nvc.Add("@published", dataNews.dataPublishedDate.Ticks.ToString());
            SqliteDatabase.sqlite.executeSqlWithParams(sql, nvc);
        }

        /// <summary>
        /// Item. - Delete
        /// </summary>
        internal static void deleteItem(Guid itemId)
        {
            // The row is removed outright, unlike setting is_deleted, which only hides the item
            // from readItems.
            string sql = "DELETE FROM `items` WHERE `id`=@id";

            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("@id", itemId.ToString());
            SqliteDatabase.sqlite.executeSqlWithParams(sql, nvc);
        }

        internal static void deleteItemsByChannel(Guid channelId)
        {
            // Every row of the channel is removed, including rows flagged is_deleted.
            string sql = "DELETE FROM `items` WHERE `channel_id`=@id";

            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("@id", channelId.ToString());
            SqliteDatabase.sqlite.executeSqlWithParams(sql, nvc);
        }
        #endregion
    }
}
