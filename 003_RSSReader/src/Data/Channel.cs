using System;
using System.Collections.ObjectModel;
using CodeHollow.FeedReader;
using Newtonsoft.Json;
using RSSReader.Services;
using RSSReader.Services.Repositories;

namespace RSSReader.Data
{
    /// <summary>
    /// A feed and its items.
    /// </summary>
    public class Channel : TreeItem
    {
        public string dataFeedUrl { get; set; } = "";

        /// <summary>
        /// The file name of the feed's image under AppPaths.imagePath.
        /// </summary>
        public string imageUrl { get; set; }

        public ObservableCollection<NewsItem> dataNews { get; } = new ObservableCollection<NewsItem>();

        private bool _isError = false;
        /// <summary>
        /// Set when the last refresh could not read or store the feed; the tree shows it.
        /// </summary>
        public bool isError
        {
            get { return _isError; }
            set { setProperty(ref _isError, value); }
        }

        /// <summary>
        /// Stores the feed's items that were never stored before, known by their hash, and adds
        /// them to dataNews.
        /// </summary>
        public void setFeed(Feed feed)
        {
            isError = false;
            foreach (FeedItem feedItem in feed.Items)
            {
                string hash = HashHelper.getHash(dataFeedUrl + "\n" + (feedItem.Id ?? feedItem.Link) + "\n" + feedItem.Title);
                if (ItemRepository.isExistsByHash(hash))
                {
                    continue;
                }
                NewsItem item = new NewsItem()
                {
                    dataId = Guid.NewGuid(),
                    dataChannel = this,
                    dataDateTime = DateTime.Now,
                    dataTitle = feedItem.Title ?? "",
                    dataContent = feedItem.Content ?? "",
                    dataDescription = feedItem.Description ?? "",
                    dataHash = hash,
                    dataLink = feedItem.Link ?? "",
                    dataAuthor = feedItem.Author ?? "",
                    dataCategories = JsonConvert.SerializeObject(feedItem.Categories),
                    dataPublishedDate = feedItem.PublishingDate ?? DateTime.Now,
                };
                ItemRepository.insertItem(item);
                dataNews.Add(item);
            }
        }
    }
}
