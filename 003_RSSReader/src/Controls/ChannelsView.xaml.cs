/*
 * Lets the user manage a tree of feed folders and feeds: selecting, adding, deleting, refreshing
 * and moving items by drag and drop. Every action goes through the shared MainViewModel.Instance,
 * whose selectedItem is set here from the tree's selection and then read by the add-feed and
 * delete handlers. Drag and drop uses two fields: mouse down records a start point and the pressed
 * item, mouse move starts the drag once the pointer has moved far enough, and drop clears the item
 * and moves it. A move is applied to the in-memory tree, written through the repositories, then
 * followed by a sort of the receiving folder and a refresh of the new-item counters.
 */
namespace RSSReader.Controls
{
    using RSSReader.Data;
    using RSSReader.Services;
    using RSSReader.Services.Repositories;
    using RSSReader.Windows;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    public partial class ChannelsView : UserControl
    {
        /// <summary>
        /// Mouse-down position from GetPosition(null), in the same coordinates mouse move uses, so
        /// the two can be subtracted to measure how far the pointer travelled.
        /// </summary>
        private Point startPoint;
        /// <summary>
        /// The Folder or Channel pressed on last. Mouse down sets it, mouse move reads it, and drop
        /// clears it. While it is null, mouse move starts no drag.
        /// </summary>
        private Object draggedItem;

        public ChannelsView()
        {
            this.InitializeComponent();            
        }

        private void OnTreeViewSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The as cast stores null when the new selection is not a TreeItem, so readers of
            // selectedItem must handle null.
            MainViewModel.Instance.selectedItem = e.NewValue as TreeItem;
        }

        private void OnAddFolderClick(object sender, RoutedEventArgs e)
        {
            FolderNameDialog window = new FolderNameDialog();
            window.Owner = Application.Current.MainWindow;
            // ShowDialog returns a nullable bool, and .Value is true only when the dialog was
            // accepted, so a cancel adds nothing.
            if (window.ShowDialog().Value)
            {
                // New folders always go under RootFolder, whatever is selected.
                DataManager.addFolder(window.viewModel.folderName.Trim(), MainViewModel.Instance.RootFolder);
            }
        }

        private void OnAddFeedClick(object sender, RoutedEventArgs e)
        {
            // Adding a feed needs a selected Folder. With nothing selected, or with a feed
            // selected, the click does nothing and shows no message.
            if (MainViewModel.Instance.selectedItem == null || !(MainViewModel.Instance.selectedItem is RSSReader.Data.Folder))
            {
                return;
            }
            var folder = MainViewModel.Instance.selectedItem as RSSReader.Data.Folder;
            AddFeedDialog window = new AddFeedDialog();
            window.Owner = Application.Current.MainWindow;
            if (window.ShowDialog().Value)
            {
                DataManager.addFeed(window.textTitle.Text.Trim(), window.textUrl.Text.Trim(), folder);
            }
        }

        private void OnTreeViewPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Walks up from the clicked visual element to the TreeViewItem that contains it, so a
            // click on its text or icon still finds the item.
            TreeViewItem item = OnGetTreeViewItemByPoint(e.OriginalSource as DependencyObject);
            if (item != null)
            {
                // Focusing a TreeViewItem selects it, which raises the selection-changed handler
                // and updates selectedItem. Handlers that read selectedItem then see the
                // right-clicked item.
                item.Focus();
                e.Handled = true;
            }
        }

        private static TreeViewItem OnGetTreeViewItemByPoint(DependencyObject source)
        {
            // The loop stops at the first TreeViewItem, which may be the source itself. It returns
            // null when it reaches the top of the visual tree.
            while (source != null && !(source is TreeViewItem))
            {
                source = VisualTreeHelper.GetParent(source);
            }
            return source as TreeViewItem;
        }

        private void OnTreeViewItemMouseDown(object sender, MouseButtonEventArgs e)
        {
            startPoint = e.GetPosition(null);
            TreeViewItem item = FindAncestor<TreeViewItem>((DependencyObject)e.OriginalSource);
            if (item != null)
            {
                Folder folder = item.DataContext as Folder;
                // A folder whose itemId equals Guid.Empty clears draggedItem, so no drag can start
                // from it.
                if (folder != null && folder.itemId.Equals(Guid.Empty))
                {
                    draggedItem = null;
                    return;
                }
                draggedItem = item.DataContext;                
            }
        }

        private void OnTreeViewItemMouseMove(object sender, MouseEventArgs e)
        {
            // Skips all work unless a mouse down has recorded an item.
            if (draggedItem == null)
            {
                return;
            }
            var currentPosition = e.GetPosition(null);
            var diff = startPoint - currentPosition;
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // A drag starts only once the pointer has moved further than the system minimum on
                // either axis. Example: if the minimum is 4, a start of (100,100) and a current
                // point of (105,101) give |diff.X| = 5 > 4, which starts the drag.
                if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    var treeViewItem = FindAncestor<TreeViewItem>((DependencyObject)e.OriginalSource);
                    if (treeViewItem != null)
                    {
                        // The data format names the item's type, "dndChannel" or "dndFolder", and
                        // the drop handler uses that name to choose its branch.
                        DataObject dragData = new DataObject(draggedItem is Channel ? "dndChannel" : "dndFolder", draggedItem);
                        // DoDragDrop does not return until the drag ends.
                        DragDrop.DoDragDrop(treeViewItem, dragData, DragDropEffects.Move);
                    }
                }
            }
        }

        private void OnTreeViewItemDrop(object sender, DragEventArgs e)
        {
            // Cleared first so that later mouse moves start nothing until a new mouse down records
            // an item.
            draggedItem = null;
            if (e.Data.GetDataPresent("dndChannel"))
            {
                var channel = e.Data.GetData("dndChannel") as Channel;
                if (channel != null)
                {                    
                    // The drop target is the TreeViewItem under the pointer. For a channel, a drop
                    // outside any item changes nothing.
                    var tvi = FindAncestor<TreeViewItem>((DependencyObject)e.OriginalSource);
                    if (tvi != null)
                    {
                        var target = tvi.DataContext as Folder;
                        if (target != null)
                        {
                            // Waits synchronously on findParentByObject. When no parent is found,
                            // the move is skipped.
                            var parent = MainViewModel.Instance.findParentByObject(channel).Result;
                            if (parent != null)
                            {
                                // A move always runs in the same order: remove from the old
                                // parent, add to the target, set parentObject, persist with the
                                // repository, sort the target, then refresh the counters.
                                parent.Children.Remove((TreeItem)channel);
                                target.Children.Add((TreeItem)channel);
                                channel.parentObject = target;
                                ChannelRepository.updateChannel(channel);
                                DataManager.sortItems(target);
                                DataManager.refreshNewCounters();
                            }
                        }
                        else
                        {
                            var tviChannel = tvi.DataContext as Channel;
                            if (tviChannel != null)
                            {                                
                                var parent = MainViewModel.Instance.findParentByObject(tviChannel).Result;
                                var parent2 = MainViewModel.Instance.findParentByObject(channel).Result;
                                // A channel dropped on another channel joins that channel's
                                // folder. Nothing happens when both are already in the same folder
                                // or either parent is unknown.
                                if (parent2 != null && parent != null && parent != parent2)
                                {
                                    parent2.Children.Remove((TreeItem)channel);
                                    parent.Children.Add((TreeItem)channel);
                                    channel.parentObject = parent;
                                    ChannelRepository.updateChannel(channel);
                                    DataManager.sortItems(parent);
                                    DataManager.refreshNewCounters();
                                }                                
                            }
                        }
                    }
                }
            } else if (e.Data.GetDataPresent("dndFolder"))
            {
                var folder = e.Data.GetData("dndFolder") as Folder;
                if (folder != null)
                {                    
                    var tvi = FindAncestor<TreeViewItem>((DependencyObject)e.OriginalSource);
                    if (tvi != null)
                    {
                        var target = tvi.DataContext as Folder;
                        if (target != null)
                        {
                            if (target != null && target != folder)
                            {
                                var parent = MainViewModel.Instance.findParentByObject(folder).Result;
                                // Skips the move when folder.isChild(target) is true, and also
                                // when the target is the dragged folder itself.
                                if (parent != null && !folder.isChild(target))
                                {
                                    parent.Children.Remove((TreeItem)folder);
                                    target.Children.Add((TreeItem)folder);
                                    folder.parentObject = target;
                                    FolderRepository.updateFolder(folder);
                                    DataManager.sortItems(target);
                                    DataManager.refreshNewCounters();
                                }
                            }                            
                        }
                        else
                        {
                            var tviChannel = tvi.DataContext as Channel;
                            if (tviChannel != null)
                            {
                                // A folder dropped on a feed goes into the folder that holds that
                                // feed. The move is skipped if that is already its parent, or if it
                                // is the folder itself or one of its own children.
                                var targetFolder = MainViewModel.Instance.findParentByObject(tviChannel).Result;
                                var parent = MainViewModel.Instance.findParentByObject(folder).Result;
                                if (parent != null && targetFolder != null && targetFolder != parent && targetFolder != folder && !folder.isChild(targetFolder))
                                {
                                    parent.Children.Remove((TreeItem)folder);
                                    targetFolder.Children.Add((TreeItem)folder);
                                    folder.parentObject = targetFolder;
                                    FolderRepository.updateFolder(folder);
                                    DataManager.sortItems(targetFolder);
                                    DataManager.refreshNewCounters();
                                }                                
                            }
                        }
                    }
                    else
                    {
                        // A folder dropped outside any tree item moves to RootFolder, unless it is
                        // already directly under it.
                        var parent = MainViewModel.Instance.findParentByObject(folder).Result;
                        if (parent != null && parent != MainViewModel.Instance.RootFolder)
                        {
                            parent.Children.Remove((TreeItem)folder);
                            MainViewModel.Instance.RootFolder.Children.Add((TreeItem)folder);
                            folder.parentObject = MainViewModel.Instance.RootFolder;
                            FolderRepository.updateFolder(folder);
                            DataManager.sortItems(MainViewModel.Instance.RootFolder);
                            DataManager.refreshNewCounters();
                        }
                    }
                }
            }      
        }

        private void OnTreeViewKeyDown(object sender, KeyEventArgs e)
        {
            // Only the Delete key is handled, and every deletion first needs a Yes on a
            // confirmation box.
            if (e.Key == Key.Delete)
            {
                if (MainViewModel.Instance.selectedItem == null)
                {
                    return;
                }
                if (MainViewModel.Instance.selectedItem is Folder)
                {
                    Folder folder = MainViewModel.Instance.selectedItem as Folder;
                    // Replaces the {{NAME}} placeholder in the resource text with the item's
                    // title.
                    var text = Properties.Resources.QuestionDeleteFolder.Replace("{{NAME}}", folder.itemTitle);
                    if (MessageBoxResult.Yes == MessageBox.Show(text, Properties.Resources.AppTitle, MessageBoxButton.YesNo, MessageBoxImage.Question))
                    {
                        DataManager.deleteFolder(folder);
                    }
                }
                else if (MainViewModel.Instance.selectedItem is Channel)
                {
                    Channel feed = MainViewModel.Instance.selectedItem as Channel;
                    var text = Properties.Resources.QuestionDeleteFeed.Replace("{{NAME}}", feed.itemTitle);
                    if (MessageBoxResult.Yes == MessageBox.Show(text, Properties.Resources.AppTitle, MessageBoxButton.YesNo, MessageBoxImage.Question))
                    {
                        DataManager.deleteChannel(feed);
                    }
                }
            }
        }        

        private void OnRefreshButtonClick(object sender, RoutedEventArgs e)
        {
            // Gathers feeds from every folder under RootFolder. Each child of RootFolder is cast
            // to Folder before CollectChannels fills the shared list.
            List<Channel> channels = new List<Channel>();

            foreach (TreeItem item in MainViewModel.Instance.RootFolder.Children)
            {
                ((Folder)item).CollectChannels(channels);                
            }

            foreach (var channel in channels)
            {
                // Only queues each feed on the shared FeedCrawler, and this method waits for no
                // fetch.
                FeedCrawler.Instance.EnqueueFeed(channel);
            }
        }

        /// <summary>
        /// Same upward walk as OnGetTreeViewItemByPoint but for any element type. It includes the
        /// starting element and returns null if no match is found.
        /// </summary>
        private static T FindAncestor<T>(DependencyObject current)
         where T : DependencyObject
        {
            while (current != null)
            {
                if (current is T)
                {
                    return (T)current;
                }
                current = VisualTreeHelper.GetParent(current);
            }
            return null;
        }

        private void OnEditMenuItemClick(object sender, RoutedEventArgs e)
        {
            // Opens the settings window modally, owned by the main window, and ignores its result.
            var dialog = new SettingsWindow();
            dialog.Owner = Application.Current.MainWindow;
            dialog.ShowDialog();
        }
    }
}
