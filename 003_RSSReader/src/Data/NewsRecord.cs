/*
 * Plain data holder for one news entry: id, text fields, hash, link metadata, the publish date and
 * the read and deleted flags, which default to empty strings, Guid.Empty or DateTime.MinValue.
 */
using System;



namespace RSSReader.Data
{
    public class NewsRecord
    {
        public System.Guid theId = Guid.Empty;
        public string theTitle = "";
        public string theDescription = "";
        public string theContent = "";
        public DateTime theDateTime = DateTime.MinValue;
        public string theHash = "";

        public string theLink = "";
        public string theAuthor = "";
        public string theCategories = "";
        public string thePublishedDateString = "";
        public DateTime thePublishedDate = DateTime.MinValue;

        public bool isDeleted = false;
        public bool isReaded = false;

    }
}
