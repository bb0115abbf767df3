/*
 * Keeps the in-memory feed tree held by MainViewModel.Instance in step with the repositories, and
 * rebuilds the visible news list from it. generateNewsList reads selectedItem, filterString and
 * filterState from that shared view model and refills its currentList. The add methods write the
 * new item to its repository first, then insert it into the parent's Children and re-sort that
 * list with sortItems. The delete methods remove repository rows first, then take the item out of
 * the tree, then call refreshNewCounters so RootFolder recomputes its counts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;



namespace RSSReader.Data
{
    public class DataManager
    {




        public static void generateNewsList()
        {
            var theAppState = MainViewModel.Instance;
            List<NewsItem> bufferList = new List<NewsItem>();
            if (theAppState.selectedItem is Channel)
            {

                // For a channel, all news is sorted newest first and then filtered. The title
                // match ignores case because both sides are lowered, so the filter "Net" keeps a
                // title like "dotnet news".
                foreach (NewsItem item in (theAppState.selectedItem as Channel).dataNews.OrderByDescending(x => x.dataPublishedDate))
                {
                    if (string.IsNullOrEmpty(MainViewModel.Instance.filterString))
                    {
                        bufferList.Add(item);
                    }
                    else if (item.dataTitle.ToLower().Contains(MainViewModel.Instance.filterString.ToLower()))
                    {
                        bufferList.Add(item);
                    }



                }
            }
            else if (theAppState.selectedItem is Folder)
            {
                Folder theFolder = theAppState.selectedItem as Folder;

                List<Channel> theChannels = new List<Channel>();
                theFolder.CollectChannels(theChannels);
                List<NewsItem> theDataset = new List<NewsItem>();

                // For a folder, items from every collected channel are filtered first and only
                // then sorted as one set, so news from different channels interleaves by publish
                // date.
                foreach (Channel itemChannel in theChannels)
                {
                    foreach (NewsItem item in itemChannel.dataNews)
                    {
                        if (string.IsNullOrEmpty(MainViewModel.Instance.filterString))
                        {
                            theDataset.Add(item);
                        }
                        else if (item.dataTitle.ToLower().Contains(MainViewModel.Instance.filterString.ToLower()))
                        {
                            theDataset.Add(item);
                        }

                    }
                }
                foreach (NewsItem item in theDataset.OrderByDescending(x => x.dataPublishedDate))
                {
                    bufferList.Add(item);
                }
            }
            // currentList is cleared and refilled item by item rather than replaced, so the same
            // collection instance is kept. filterState "NEW" keeps unread items, "READED" keeps
            // read ones, and any other value keeps all.
            theAppState.currentList.Clear();
            if (MainViewModel.Instance.filterState == "NEW")
            {
                foreach (NewsItem item in bufferList.Where(x => x.isReaded == false))
                {
                    theAppState.currentList.Add(item);
                }
            }
            else if (MainViewModel.Instance.filterState == "READED")
            {
                foreach (NewsItem item in bufferList.Where(x => x.isReaded == true))
                {
                    theAppState.currentList.Add(item);
                }
            }
            else
            {
                foreach (NewsItem item in bufferList)
                {
                    theAppState.currentList.Add(item);
                }
            }
        }

        /// <summary>
        /// Works on a copy because Children is cleared before re-adding. Folders come first by
        /// title, then channels by title, and only those two kinds are put back.
        /// </summary>
        public static void sortItems(Folder theFolder)
        {
            List<TreeItem> bufferlist = new List<TreeItem>(theFolder.Children);
            theFolder.Children.Clear();
            foreach (var itemDir in bufferlist.Where(x => x is Folder).OrderBy(x => x.itemTitle))
            {
                theFolder.Children.Add(itemDir);
            }
            foreach (var itemChannels in bufferlist.Where(x => x is Channel).OrderBy(x => x.itemTitle))
            {
                theFolder.Children.Add(itemChannels);
            }
        }

        /// <summary>
        /// The new channel gets a fresh Guid and is written to the repository before it is attached
        /// to the parent and the parent is re-sorted.
        /// </summary>
        public static void addFeed(string theName, string theLink, Folder theParrent)
        {
            Channel newFeed = new Channel()
            {
                dataFeedUrl = theLink,
                itemTitle = theName,
                itemId = Guid.NewGuid(),
                parentObject = theParrent
            };

            RSSReader.Services.Repositories.ChannelRepository.writeChannel(newFeed, theParrent);
            theParrent.Children.Add(newFeed);
            sortItems(theParrent);
        }



        public static void addFolder(string folderName, Folder theTargetFolder)
        {
            // A null or empty name does nothing: nothing is stored or added.
            if (string.IsNullOrEmpty(folderName) == false)
            {
                Folder newFolder = new Folder()
                {
                    itemId = Guid.NewGuid(),
                    itemTitle = folderName,
                    parentObject = theTargetFolder,
                };


                RSSReader.Services.Repositories.FolderRepository.writeFolder(newFolder, theTargetFolder);

                theTargetFolder.Children.Add(newFolder);
                sortItems(theTargetFolder);
            }
        }

        


        /// <summary>
        /// The channel's news rows are deleted before the channel row. parentObject must be set
        /// here, otherwise the removal from its Children throws.
        /// </summary>
        public static void deleteChannel(Channel theChannel)
        {
            RSSReader.Services.Repositories.ItemRepository.deleteItemsByChannel(theChannel.itemId);         
            RSSReader.Services.Repositories.ChannelRepository.deleteChannel(theChannel.itemId);
            theChannel.parentObject.Children.Remove(theChannel);
            refreshNewCounters();
        }
        public static void deleteFolder(Folder theFolder)
        {
            // The loop walks backwards because each recursive delete removes the child from this
            // same Children list. A forward index would skip the item that shifts into the freed
            // slot.
            for (int i = theFolder.Children.Count - 1; i >= 0; i--)
            {
                TreeItem treeItem = theFolder.Children[i];
                if (treeItem is Channel)
                {
                    deleteChannel(treeItem as Channel);
                }
                else if (treeItem is Folder)
                {
                    deleteFolder(treeItem as Folder);
                }
            }
            RSSReader.Services.Repositories.FolderRepository.deleteFolder(theFolder.itemId);
            // A folder with no parent is taken to sit at the top level and is removed from
            // RootFolder.Children.
            if (theFolder.parentObject != null)
            {
                theFolder.parentObject?.Children?.Remove(theFolder);

            }
            else
            {
                MainViewModel.Instance.RootFolder.Children.Remove(theFolder);
            }
            refreshNewCounters();
        }

        /// <summary>
        /// Only folders directly under RootFolder are searched, each through Folder.findParent. The
        /// first non-null result wins, and null comes back when none matches.
        /// </summary>
        internal static Folder findParent(TreeItem dataTreeViewItem)
        {
            foreach (var item in MainViewModel.Instance.RootFolder.Children.Where(x => x is Folder))
            {
                Folder theResult = (item as Folder).findParent(dataTreeViewItem);
                if (theResult != null)
                    return theResult;
            }
            return null;

        }

        /// <summary>
        /// Compares by reference and checks direct children of RootFolder only, not deeper levels.
        /// </summary>
        internal static bool isInRoot(TreeItem dataTreeViewItem)
        {
            return MainViewModel.Instance.RootFolder.Children.FirstOrDefault(x => x == dataTreeViewItem) != null;
        }

        public static void refreshNewCounters()
        {
            MainViewModel.Instance.RootFolder.calcNewCounters();
        }


    }
}
