/*
 * Moves channels and folders within the feed tree by editing Children lists and parentObject links
 * in memory. Of these methods, only markAsRead writes to a repository, once for each news item it
 * changes. The attach methods do not remove the item from a former parent, so a detach has to come
 * first to keep a single parent per item.
 */
using RSSReader.Data;
using System.Linq;

namespace RSSReader.Services.Managers.FolderManager
{
    public class FolderManager
    {

        public static void attachChannelToFolder(Channel theChannel, Folder theNewParentFolder)
        {
            // Duplicates are detected by itemId, not by reference, and parentObject is updated
            // only when the channel is actually added.
            if (theNewParentFolder.Children.FirstOrDefault(x => x.itemId == theChannel.itemId) == null)
            {
                theNewParentFolder.Children.Add(theChannel);
                theChannel.parentObject = theNewParentFolder;
            }
        }

        /// <summary>
        /// Refuses the move when the target folder is the source folder or lies inside it, which
        /// would form a cycle in the tree. Returns true only when the folder was attached.
        /// </summary>
        public static bool attachFolderToFolder(Folder theSourceFolder, Folder theNewParentFolder) 
        {
            if (theNewParentFolder != theSourceFolder && !isChildForFolder(theNewParentFolder, theSourceFolder))
            {
                theNewParentFolder.Children.Add(theSourceFolder);    
                theSourceFolder.parentObject = theNewParentFolder;
                return true;
            }
            return false;
        }

        public static void detachFolderFromFolder(Folder theSourceFolder)
        {
            // Does nothing when the folder has no parent, and clears the link only after the
            // folder has been removed from the parent's Children.
            var theParent = theSourceFolder.parentObject;
            if (theParent != null)
            {
                theParent.Children.Remove(theSourceFolder);
                theSourceFolder.parentObject = null;
            }
        }

        public static void detachChannelFromFolder(Channel theChannel)
        {
            var theParent = theChannel.parentObject;
            if (theParent != null)
            {
                theParent.Children.Remove(theChannel);
                theChannel.parentObject = null;
            }
        }

        /// <summary>
        /// True when the item is a direct child of the folder, or when walking up through
        /// parentObject reaches the folder. With A containing B and B containing C, C is not a
        /// direct child of A, but C's parent B has parent A, so the result is true. A null item
        /// gives false.
        /// </summary>
        public static bool isChildForFolder(TreeItem dataTreeViewItem, Folder theFolder)
        {
            if(dataTreeViewItem == null)
                return false;

            if (theFolder.Children.FirstOrDefault(x => x == dataTreeViewItem) != null)
                return true;

            var parent = dataTreeViewItem.parentObject;
            while (parent != null)
            {
                if (parent == theFolder)         
                    return true;                

                parent = parent.parentObject;
            }
            return false;
        }


        /// <summary>
        /// Recurses through all nested folders. Only items whose flag differs from isReaded are
        /// changed and written, so items that already match cause no repository call.
        /// </summary>
        public static void markAsRead(Folder theFolder, bool isReaded = true)
        {
            foreach (var item in theFolder.Children.Where(x => x is Channel))
            {                
                var theChannel = (Channel)item;
                foreach (var newsItem in theChannel.dataNews.Where(x => x.isReaded != isReaded))
                {
                    newsItem.isReaded = isReaded;
                    RSSReader.Services.Repositories.ItemRepository.updateItem(newsItem);
                }
            }
            foreach (var item in theFolder.Children.Where(x => x is Folder))
            {
                var theChildFolder = (Folder)item;
                markAsRead(theChildFolder, isReaded);

            }
        }
    }
}
