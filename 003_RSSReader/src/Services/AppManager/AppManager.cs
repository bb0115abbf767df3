/*
 * Sets a news item's read or deleted flag and writes the item back with ItemRepository.updateItem.
 * hideNewsItem also removes the item from its channel's list and from currentList, so it leaves
 * the view while its stored row keeps isDeleted set.
 */
namespace RSSReader.Services.AppManager
{
    public class AppManager
    {

        public static void markRead(RSSReader.Data.NewsItem dataNews, bool isReaded = true)
        {
            dataNews.isReaded = isReaded;
            RSSReader.Services.Repositories.ItemRepository.updateItem(dataNews);
        }


        public static void hideNewsItem(RSSReader.Data.NewsItem dataNews)
        {
            dataNews.isDeleted = true;
            dataNews.dataChannel.dataNews.Remove(dataNews);           

            RSSReader.Data.MainViewModel.Instance.currentList.Remove(dataNews);

            RSSReader.Services.Repositories.ItemRepository.updateItem(dataNews);
        }

    }
}
