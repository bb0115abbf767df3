using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RSSReader.Services.Managers.FolderManager;

namespace RSSReader.Data
{
    public class Folder : TreeItem
    {
        public ObservableCollection<TreeItem> Children { get; } = new ObservableCollection<TreeItem>();

        /// <summary>
        /// Adds the feeds of this folder and of all its subfolders.
        /// </summary>
        public void CollectChannels(List<Channel> channels)
        {
            foreach (TreeItem item in Children)
            {
                if (item is Channel)
                {
                    channels.Add(item as Channel);
                }
                else if (item is Folder)
                {
                    (item as Folder).CollectChannels(channels);
                }
            }
        }

        /// <summary>
        /// Counts the unread items of every feed and folder below, and returns this folder's count.
        /// </summary>
        public int calcNewCounters()
        {
            int count = 0;
            foreach (TreeItem item in Children)
            {
                if (item is Channel)
                {
                    item.newCount = (item as Channel).dataNews.Count(x => !x.isReaded);
                    count += item.newCount;
                }
                else if (item is Folder)
                {
                    count += (item as Folder).calcNewCounters();
                }
            }
            newCount = count;
            return count;
        }

        /// <summary>
        /// True when the item lies anywhere below this folder.
        /// </summary>
        public bool isChild(TreeItem item)
        {
            return FolderManager.isChildForFolder(item, this);
        }

        /// <summary>
        /// The folder, this one or one below it, whose Children hold the item; null if none does.
        /// </summary>
        public Folder findParent(TreeItem item)
        {
            if (Children.Contains(item))
            {
                return this;
            }
            foreach (TreeItem child in Children.Where(x => x is Folder))
            {
                Folder result = (child as Folder).findParent(item);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }
    }
}
