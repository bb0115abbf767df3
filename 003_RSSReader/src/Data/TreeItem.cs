using System;
using RenneVan;

namespace RSSReader.Data
{
    /// <summary>
    /// A node of the library tree: a folder or a feed.
    /// </summary>
    public class TreeItem : BindableBase
    {
        public Guid itemId { get; set; } = Guid.Empty;

        private string _itemTitle = "";
        public string itemTitle
        {
            get { return _itemTitle; }
            set { setProperty(ref _itemTitle, value); }
        }

        public Folder parentObject { get; set; }

        /// <summary>
        /// The stored parent: the parent folder's id, Guid.Empty at the root.
        /// </summary>
        public Guid parentId
        {
            get { return parentObject != null ? parentObject.itemId : Guid.Empty; }
        }

        private int _newCount = 0;
        /// <summary>
        /// Unread items below this node, set by calcNewCounters.
        /// </summary>
        public int newCount
        {
            get { return _newCount; }
            set { setProperty(ref _newCount, value); }
        }
    }
}
