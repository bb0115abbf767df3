using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using RenneVan;
using RSSReader.Services;
using RSSReader.Services.Repositories;

namespace RSSReader.Data
{
    /// <summary>
    /// The state the main window shows: the library tree, the selection, the news list and its
    /// filters, and the status bar.
    /// </summary>
    public class MainViewModel : BindableBase
    {
        private static MainViewModel _Instance;
        public static MainViewModel Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new MainViewModel();
                }
                return _Instance;
            }
        }

        private Folder _RootFolder = new Folder() { itemId = Guid.Empty };
        /// <summary>
        /// The invisible root; its id is Guid.Empty, the parent id of the top-level folders.
        /// </summary>
        public Folder RootFolder
        {
            get { return _RootFolder; }
            set { setProperty(ref _RootFolder, value); }
        }

        public ObservableCollection<NewsItem> currentList { get; } = new ObservableCollection<NewsItem>();

        private TreeItem _selectedItem;
        public TreeItem selectedItem
        {
            get { return _selectedItem; }
            set { setProperty(ref _selectedItem, value); DataManager.generateNewsList(); }
        }

        private string _filterString = "";
        public string filterString
        {
            get { return _filterString; }
            set { setProperty(ref _filterString, value); DataManager.generateNewsList(); }
        }

        private string _filterState = "";
        /// <summary>
        /// "NEW", "READED", or anything else for all items.
        /// </summary>
        public string filterState
        {
            get { return _filterState; }
            set { setProperty(ref _filterState, value); DataManager.generateNewsList(); }
        }

        private NewsItem _currentNews;
        /// <summary>
        /// The item of the news list that the article viewer shows.
        /// </summary>
        public NewsItem currentNews
        {
            get { return _currentNews; }
            set { setProperty(ref _currentNews, value); }
        }

        private StatusViewModel _dataStatusBar;
        public StatusViewModel dataStatusBar
        {
            get { return _dataStatusBar ?? (_dataStatusBar = new StatusViewModel()); }
        }

        public Task<Folder> findParentByObject(TreeItem item)
        {
            return Task.FromResult(RootFolder.findParent(item));
        }

        /// <summary>
        /// Opens the library's database file and creates the tables it lacks.
        /// </summary>
        public void initCenter()
        {
            SqliteDatabase.sqlite.setConnection(AppPaths.databasePath);
            SqliteDatabase.sqlite.executeSqlString("CREATE TABLE IF NOT EXISTS `folders` (`id` TEXT PRIMARY KEY, `name` TEXT, `parent_id` TEXT)");
            SqliteDatabase.sqlite.executeSqlString("CREATE TABLE IF NOT EXISTS `channels` (`id` TEXT PRIMARY KEY, `title` TEXT, `folder_id` TEXT, `url` TEXT, `image` TEXT)");
            SqliteDatabase.sqlite.executeSqlString("CREATE TABLE IF NOT EXISTS `items` (`id` TEXT PRIMARY KEY, `channel_id` TEXT, `date_time` INTEGER, `title` TEXT, `content` TEXT, `description` TEXT, `is_deleted` INTEGER, `is_reader` INTEGER, `hash` TEXT, `link` TEXT, `author` TEXT, `categories` TEXT, `published` INTEGER)");
        }

        /// <summary>
        /// Reads the folders, their feeds and the feeds' items into a new RootFolder and counts
        /// the unread items.
        /// </summary>
        public void LoadData()
        {
            Folder root = new Folder() { itemId = Guid.Empty };
            loadFolder(root);
            root.calcNewCounters();
            selectedItem = null;
            RootFolder = root;
        }

        private void loadFolder(Folder folder)
        {
            foreach (Folder child in FolderRepository.readFolders(folder))
            {
                folder.Children.Add(child);
                loadFolder(child);
            }
            foreach (Channel channel in ChannelRepository.readChannels(folder))
            {
                foreach (NewsItem item in ItemRepository.readItems(channel))
                {
                    channel.dataNews.Add(item);
                }
                folder.Children.Add(channel);
            }
        }
    }
}
