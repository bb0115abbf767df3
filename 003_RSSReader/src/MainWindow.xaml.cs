/*
 * Main window that restores its saved bounds, binds the shared view model and queues channels for
 * refresh. The constructor reloads settings and applies the saved bounds only when that load
 * returns true. Any later resize, state change or close writes the bounds back through
 * SaveWindowBounds. On load the view model is initialized, becomes the DataContext and loads its
 * data, and every crawler update recounts the new-item counters. RefreshFeeds gathers the channels
 * of every top-level folder and enqueues each one with the crawler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Diagnostics;
using RSSReader.Data;
using RSSReader.Services;
using RSSReader.Windows;

namespace RSSReader
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            if (Settings.Instance.Load())
            {
                restoreWindow();
            }
        }

        private void myWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // initCenter must run before the view model becomes the DataContext, so the first
            // bindings see it initialized.
            MainViewModel.Instance.initCenter();
            this.DataContext = MainViewModel.Instance;
            MainViewModel.Instance.LoadData();
            FeedCrawler.Instance.onUpdated += (s, args) => DataManager.refreshNewCounters();
        }

        private void buttonUpdateAll_Click(object sender, RoutedEventArgs e)
        {
            RefreshFeeds();
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void toolbarButtonUpdateAll_Click(object sender, RoutedEventArgs e)
        {
            RefreshFeeds();
        }

        private void sourceAndPrivacy_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(new ProcessStartInfo(Properties.Resources.WebSite) { UseShellExecute = true });
        }

        private void about_Click(object sender, RoutedEventArgs e)
        {
            AboutWindow about = new AboutWindow();
            about.Owner = this;
            about.ShowDialog();
        }

        /// <summary>
        /// All channels are gathered before any is enqueued. Every direct child of the root must be
        /// a Folder, because the cast throws InvalidCastException for any other TreeItem.
        /// </summary>
        public void RefreshFeeds()
        {
            List<Channel> channels = new List<Channel>();
            foreach (TreeItem parentItem in MainViewModel.Instance.RootFolder.Children)
            {
                ((Folder)parentItem).CollectChannels(channels);
            }

            foreach (Channel channel in channels)
            {
                FeedCrawler.Instance.EnqueueFeed(channel);
            }
        }

        private void restoreWindow()
        {
            // While the maximized flag is set, the saved position and size are not applied.
            if (Settings.Instance.WindowMaximized)
            {
                this.WindowState = System.Windows.WindowState.Maximized;
                return;
            }

            Left = Settings.Instance.WindowX;
            Top = Settings.Instance.WindowY;
            Width = Settings.Instance.WindowWidth;
            Height = Settings.Instance.WindowHeight;
        }

        public void SaveWindowBounds()
        {
            // Size changes made while restoring bounds in the constructor happen before the window
            // is loaded, so skipping them keeps settings from being written during setup.
            if (this.IsLoaded)
            {
                // The bounds are saved even when the window is maximized, and restoreWindow
                // ignores them while the flag is set.
                Settings.Instance.WindowMaximized = WindowState == System.Windows.WindowState.Maximized;
                Settings.Instance.WindowX = Left;
                Settings.Instance.WindowY = Top;
                Settings.Instance.WindowWidth = Width;
                Settings.Instance.WindowHeight = Height;
                Settings.Instance.saveSettings();
            }
        }

        private void myWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SaveWindowBounds();
        }

        private void myWindow_StateChanged(object sender, EventArgs e)
        {
            SaveWindowBounds();
        }

        private void myWindow_Closing(object sender, CancelEventArgs e)
        {
            SaveWindowBounds();
        }

        private void feedback_Clicked(object sender, RoutedEventArgs e)
        {
            var feedback = new SettingsWindow();
            feedback.Owner = this;
            feedback.ShowDialog();
        }
    }
}
