using System;

namespace RSSReader.Data
{
    /// <summary>
    /// One news entry of a feed. The values live in the NewsRecord fields; these are the names the
    /// program reads and binds.
    /// </summary>
    public class NewsItem : NewsRecord
    {
        public Guid dataId { get { return theId; } set { theId = value; } }
        public string dataTitle { get { return theTitle; } set { theTitle = value; } }
        public string dataDescription { get { return theDescription; } set { theDescription = value; } }
        public string dataContent { get { return theContent; } set { theContent = value; } }
        public DateTime dataDateTime { get { return theDateTime; } set { theDateTime = value; } }
        public string dataHash { get { return theHash; } set { theHash = value; } }
        public string dataLink { get { return theLink; } set { theLink = value; } }
        public string dataAuthor { get { return theAuthor; } set { theAuthor = value; } }
        public string dataCategories { get { return theCategories; } set { theCategories = value; } }
        public DateTime dataPublishedDate { get { return thePublishedDate; } set { thePublishedDate = value; } }

        /// <summary>
        /// The publish date as the ticks the database stores.
        /// </summary>
        public string dataPublishedDateString
        {
            get { return thePublishedDate.Ticks.ToString(); }
            set { thePublishedDate = new DateTime(long.Parse(value)); }
        }

        public Channel dataChannel { get; set; }
    }
}
