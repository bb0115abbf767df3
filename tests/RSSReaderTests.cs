using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using CodeHollow.FeedReader;
using RSSReader.Services;
using RSSReader.Services.AppManager;
using RSSReader.Services.Managers.FolderManager;
using RSSReader.Data;
using RSSReader.Services.Repositories;
using Xunit;

namespace Tests
{
    [Collection("rss")]
    public class RSSReaderTests
    {
        /// <summary>
        /// Instance is shared by every test, which is why the constructor rebuilds its state.
        /// </summary>
        private readonly MainViewModel model = MainViewModel.Instance;

        public RSSReaderTests()
        {
            // The data folder is set first, so the initCenter and LoadData calls that follow work
            // on a new, empty store.
            AppPaths.dataFolder = Path.Combine(Path.GetTempPath(), "rss-" + Guid.NewGuid());
            AppPaths.EnsureDirectories();
            model.initCenter();
            model.LoadData();
        }

        private Folder StoreFolder(string name, Folder parent)
        {
            var folder = new Folder() { itemId = Guid.NewGuid(), itemTitle = name, parentObject = parent };
            // Written straight to storage; the in-memory tree only learns of it on the next
            // LoadData.
            FolderRepository.writeFolder(folder, parent);
            return folder;
        }

        private Channel StoreChannel(string name, Folder parent)
        {
            // The feed URL is never fetched; refreshes in these tests come from documents passed
            // to setFeed.
            var channel = new Channel() { itemId = Guid.NewGuid(), itemTitle = name, dataFeedUrl = "http://127.0.0.1/" + name, parentObject = parent };
            ChannelRepository.writeChannel(channel, parent);
            return channel;
        }

        private static NewsItem StoreItem(Channel channel, string title, bool isReaded, DateTime published)
        {
            // The title doubles as the hash, and every test gives its items distinct titles.
            var item = new NewsItem() { dataId = Guid.NewGuid(), dataChannel = channel, dataTitle = title, dataHash = title, isReaded = isReaded, dataPublishedDate = published };
            ItemRepository.insertItem(item);
            return item;
        }

        [Fact]
        public void LibraryIsStoredAndLoadedBackIntoTheTree()
        {
            Folder news = StoreFolder("News", model.RootFolder);
            Folder local = StoreFolder("Local", news);
            Channel channel = StoreChannel("City", local);
            StoreItem(channel, "Old", true, new DateTime(2026, 1, 1));
            StoreItem(channel, "New", false, new DateTime(2026, 2, 1));
            StoreItem(channel, "Newer", false, new DateTime(2026, 3, 1));

            // A second initCenter and LoadData rebuild the tree from storage, so the objects
            // asserted below are new ones, not the ones stored above.
            model.initCenter();
            model.LoadData();

            Assert.Equal(Guid.Empty, model.RootFolder.itemId);
            Folder loadedNews = Assert.IsType<Folder>(Assert.Single(model.RootFolder.Children));
            Assert.Equal("News", loadedNews.itemTitle);
            Folder loadedLocal = Assert.IsType<Folder>(Assert.Single(loadedNews.Children));
            Assert.Same(loadedNews, loadedLocal.parentObject);
            Channel loadedChannel = Assert.IsType<Channel>(Assert.Single(loadedLocal.Children));
            Assert.Equal("City", loadedChannel.itemTitle);
            // Items are expected to load newest first.
            Assert.Equal(new[] { "Newer", "New", "Old" }, loadedChannel.dataNews.Select(x => x.dataTitle));
            Assert.Equal(new DateTime(2026, 3, 1), loadedChannel.dataNews[0].dataPublishedDate);
            Assert.Same(loadedChannel, loadedChannel.dataNews[0].dataChannel);
            // Two of the three items are unread, and that count of 2 is expected to add up through
            // the parent folder to the root.
            Assert.Equal(2, loadedChannel.newCount);
            Assert.Equal(2, loadedNews.newCount);
            Assert.Equal(2, model.RootFolder.newCount);

            // Storing an item the channel already lists keeps one entry for it.
            ItemRepository.writeItem(loadedChannel.dataNews[0], loadedChannel);
            Assert.Equal(3, loadedChannel.dataNews.Count);
        }
    
        /// <summary>
        /// An RSS 2.0 document with two items, so one refresh should store exactly two.
        /// </summary>
        const string Rss = "<?xml version=\"1.0\"?><rss version=\"2.0\"><channel><title>City news</title><link>http://127.0.0.1/</link><description>d</description>"
            + "<item><title>Bridge opens</title><link>http://127.0.0.1/bridge</link><guid>bridge</guid><pubDate>Mon, 02 Mar 2026 10:00:00 GMT</pubDate><description>The bridge</description></item>"
            + "<item><title>Rain tomorrow</title><link>http://127.0.0.1/rain</link><guid>rain</guid><pubDate>Sun, 01 Mar 2026 10:00:00 GMT</pubDate><description>Rain</description></item>"
            + "</channel></rss>";
        /// <summary>
        /// An Atom document with one entry, so the test covers both feed formats.
        /// </summary>
        const string Atom = "<?xml version=\"1.0\" encoding=\"utf-8\"?><feed xmlns=\"http://www.w3.org/2005/Atom\"><title>Tech</title><id>urn:tech</id><updated>2026-03-03T10:00:00Z</updated>"
            + "<entry><title>New chip</title><id>urn:chip</id><link href=\"http://127.0.0.1/chip\"/><updated>2026-03-03T10:00:00Z</updated><summary>Chip</summary></entry>"
            + "</feed>";

        /// <summary>
        /// Reads both documents through FeedReader from a listener on 127.0.0.1, as a refresh does.
        /// </summary>
        private static Feed[] ReadServedFeeds()
        {
            // Binding to port 0 lets the OS choose a free port; the probe is stopped at once so
            // that HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            // HttpListener prefixes must end with "/".
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            try
            {
                Feed[] feeds = new Feed[2];
                for (int i = 0; i < 2; i++)
                {
                    // The read is started before GetContext, because GetContext blocks until a
                    // request arrives; in the other order the loop would wait forever.
                    var reading = FeedReader.ReadAsync("http://127.0.0.1:" + port + (i == 0 ? "/rss" : "/atom"));
                    var context = listener.GetContext();
                    byte[] body = Encoding.UTF8.GetBytes(context.Request.Url.AbsolutePath == "/rss" ? Rss : Atom);
                    context.Response.ContentType = "application/xml";
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    // Closing the response ends the reply, so the pending read can finish and
                    // Result returns.
                    context.Response.Close();
                    feeds[i] = reading.Result;
                }
                return feeds;
            }
            finally
            {
                // The listener is stopped even if a read throws, which frees the port.
                listener.Stop();
            }
        }

        private Channel LoadedChannel(string name)
        {
            var channels = new System.Collections.Generic.List<Channel>();
            // LoadData replaces the tree's objects, so channels are looked up again by title;
            // Single throws if two channels share a name.
            model.RootFolder.CollectChannels(channels);
            return channels.Single(x => x.itemTitle == name);
        }

        [Fact]
        public void RefreshStoresNewItemsOnce()
        {
            Folder folder = StoreFolder("News", model.RootFolder);
            Channel rss = StoreChannel("City", folder);
            Channel atom = StoreChannel("Tech", folder);
            Feed[] feeds = ReadServedFeeds();

            rss.setFeed(feeds[0]);
            atom.setFeed(feeds[1]);
            // Each feed is applied a second time so the test can check that items already stored
            // are not added again.
            rss.setFeed(feeds[0]);
            atom.setFeed(feeds[1]);

            Assert.Equal(2, rss.dataNews.Count);
            Assert.Equal("New chip", Assert.Single(atom.dataNews).dataTitle);
            model.LoadData();
            Assert.Equal(new[] { "Bridge opens", "Rain tomorrow" }, LoadedChannel("City").dataNews.Select(x => x.dataTitle));
            Assert.Equal("http://127.0.0.1/chip", Assert.Single(LoadedChannel("Tech").dataNews).dataLink);
            // Three new items: two from the RSS channel and one from the Atom channel, all unread.
            Assert.Equal(3, model.RootFolder.newCount);
        }

        /// <summary>
        /// Moves an item the way ChannelsView's drop handler does: out of the parent found in the
        /// tree, into the target, stored with its new parent.
        /// </summary>
        private void Move(TreeItem item, Folder target)
        {
            // The old parent is looked up while the item is still only under it, and the item is
            // removed from that parent before it is added anywhere else.
            model.findParentByObject(item).Result.Children.Remove(item);
            target.Children.Add(item);
            item.parentObject = target;
            // Only the moved item's own row is updated; children go with it through their parent
            // link.
            if (item is Folder) FolderRepository.updateFolder((Folder)item);
            else ChannelRepository.updateChannel((Channel)item);
            DataManager.sortItems(target);
        }

        [Fact]
        public void AddMoveAndDeleteAreStored()
        {
            // An empty name is expected to add no folder: after Home moves into Work, Work is the
            // root's only child.
            DataManager.addFolder("", model.RootFolder);
            DataManager.addFolder("Work", model.RootFolder);
            DataManager.addFolder("Home", model.RootFolder);
            Folder home = (Folder)model.RootFolder.Children.Single(x => x.itemTitle == "Home");
            Folder work = (Folder)model.RootFolder.Children.Single(x => x.itemTitle == "Work");
            DataManager.addFolder("Garden", home);
            DataManager.addFeed("Plants", "http://127.0.0.1/plants", home);
            Channel plants = (Channel)home.Children.Single(x => x is Channel);
            StoreItem(plants, "Roses", false, DateTime.Now);
            Folder garden = (Folder)home.Children.Single(x => x is Folder);

            // The feed dropped on Work, then the top-level Home dropped on that feed: Home goes into
            // the feed's folder, which is not one of its own children.
            Move(plants, work);
            Folder targetFolder = model.findParentByObject(plants).Result;
            Assert.Same(work, targetFolder);
            Assert.False(home.isChild(targetFolder));
            Move(home, targetFolder);
            // Work dropped on Garden or on a feed in it would go under its own child: refused.
            Assert.True(work.isChild(garden));
            Assert.False(FolderManager.attachFolderToFolder(work, work));
            // Reloading checks that the moves were stored and not only made in memory.
            model.LoadData();

            work = (Folder)Assert.Single(model.RootFolder.Children);
            Assert.Equal(new[] { "Home", "Plants" }, work.Children.Select(x => x.itemTitle));
            Assert.Equal("Garden", Assert.Single(((Folder)work.Children[0]).Children).itemTitle);
            // Roses, the one unread item, sits under Plants in Work, so Work counts 1.
            Assert.Equal(1, work.newCount);

            DataManager.deleteChannel((Channel)work.Children[1]);
            DataManager.deleteFolder((Folder)work.Children[0]);
            model.LoadData();
            Assert.Equal("Work", Assert.Single(model.RootFolder.Children).itemTitle);
            Assert.Empty(((Folder)model.RootFolder.Children[0]).Children);
            // Deleting the channel and the folder leaves no rows in the items table.
            Assert.Equal(0, SqliteDatabase.sqlite.executeSqlSelect("SELECT `id` FROM `items`").Rows.Count);
        }

        [Fact]
        public void FolderMarkAsReadWritesEveryItem()
        {
            Folder folder = StoreFolder("News", model.RootFolder);
            StoreItem(StoreChannel("A", folder), "One", false, DateTime.Now);
            StoreItem(StoreChannel("B", StoreFolder("Sub", folder)), "Two", false, DateTime.Now);
            model.LoadData();

            // Marking a folder reaches channels in its subfolders too, so both items become read.
            FolderManager.markAsRead((Folder)model.RootFolder.Children[0], true);
            model.LoadData();
            Assert.Equal(0, model.RootFolder.newCount);

            // false marks every item unread again, and the count returns to 2.
            FolderManager.markAsRead((Folder)model.RootFolder.Children[0], false);
            model.LoadData();
            Assert.Equal(2, model.RootFolder.newCount);
        }

        [Fact]
        public void NewsListFollowsSelectionAndFilters()
        {
            Folder folder = StoreFolder("News", model.RootFolder);
            Channel channel = StoreChannel("City", folder);
            StoreItem(channel, "Bridge opens", true, new DateTime(2026, 3, 2));
            StoreItem(channel, "Rain tomorrow", false, new DateTime(2026, 3, 1));
            StoreItem(StoreChannel("Tech", folder), "New bridge chip", false, new DateTime(2026, 3, 3));
            model.LoadData();

            model.selectedItem = model.RootFolder.Children[0];
            // Selecting a folder lists the items of all its channels, merged newest first.
            Assert.Equal(new[] { "New bridge chip", "Bridge opens", "Rain tomorrow" }, model.currentList.Select(x => x.dataTitle));
            // The text filter ignores case: "BRIDGE" matches titles with "bridge" and "Bridge".
            model.filterString = "BRIDGE";
            Assert.Equal(new[] { "New bridge chip", "Bridge opens" }, model.currentList.Select(x => x.dataTitle));
            // "NEW" keeps unread items and "READED" keeps read ones, applied together with the
            // text filter.
            model.filterState = "NEW";
            Assert.Equal("New bridge chip", Assert.Single(model.currentList).dataTitle);
            model.filterState = "READED";
            Assert.Equal("Bridge opens", Assert.Single(model.currentList).dataTitle);
            model.selectedItem = LoadedChannel("City");
            model.filterString = "";
            // The filters stay in place when the selection changes, so only City's read item
            // remains.
            Assert.Equal("Bridge opens", Assert.Single(model.currentList).dataTitle);
            model.filterState = "";
            Assert.Equal(new[] { "Bridge opens", "Rain tomorrow" }, model.currentList.Select(x => x.dataTitle));
        }

        [Fact]
        public void HiddenItemStaysStoredAsDeleted()
        {
            Channel channel = StoreChannel("City", StoreFolder("News", model.RootFolder));
            StoreItem(channel, "Bridge opens", false, DateTime.Now);
            StoreItem(channel, "Rain tomorrow", false, DateTime.Now);
            model.LoadData();
            model.selectedItem = LoadedChannel("City");

            // Hiding an item removes it from currentList straight away.
            AppManager.hideNewsItem(model.currentList.Single(x => x.dataTitle == "Rain tomorrow"));

            Assert.Equal("Bridge opens", Assert.Single(model.currentList).dataTitle);
            model.LoadData();
            Assert.Equal("Bridge opens", Assert.Single(LoadedChannel("City").dataNews).dataTitle);
            var row = SqliteDatabase.sqlite.executeSqlSelect("SELECT `is_deleted` FROM `items` WHERE `title`='Rain tomorrow'").Rows[0];
            // The row stays with is_deleted set; SQLite integers read back as long, hence 1L.
            Assert.Equal(1L, row[0]);
        }
    }
}
