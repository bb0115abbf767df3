/*
 * Downloads RSS feeds one at a time on a background thread and reports progress to the main view
 * model's status bar. Callers add channels through EnqueueFeed on the shared Instance; the worker
 * loop dequeues each one, reads its feed, then applies the feed, fetches the image and writes the
 * channel on the UI dispatcher. Each channel produces two progress reports, one before and one
 * after. ProgressChanged turns those reports into status text, collects the batch's failed feed
 * URLs and raises onUpdated. The worker loop has no exit condition.
 */
using System;
using System.ComponentModel;
using System.Windows;
using CodeHollow.FeedReader;
using System.Net;
using System.IO;
using RSSReader.Data;
using RSSReader.Services.Repositories;
using System.Collections.Concurrent;
using System.Linq;

namespace RSSReader.Services
{
    public class FeedCrawler
    {
        private static FeedCrawler _Instance;
        /// <summary>
        /// Channels waiting to be read; EnqueueFeed adds to it and only the worker loop takes from
        /// it.
        /// </summary>
        private ConcurrentQueue<Channel> crawlerQueue { get; set; } = new ConcurrentQueue<Channel>();

        public event EventHandler onUpdated;

        private System.Collections.Generic.List<string> failedFeeds = new System.Collections.Generic.List<string>();

        /// <summary>
        /// Creating the instance also starts the worker, so the first access begins crawling;
        /// ProgressChanged then runs on the synchronization context current at that first access.
        /// </summary>
        public static FeedCrawler Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new FeedCrawler();
                    _Instance.runCrawler();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Skips null and channels already waiting, compared with Channel's equality; a channel
        /// being downloaded has already left the queue and can be queued again.
        /// </summary>
        public void EnqueueFeed(Channel channel)
        {
            if (channel == null) return;
            if (crawlerQueue.Contains(channel))
                return;
            crawlerQueue.Enqueue(channel);
        }

        private void runCrawler()
        {

            BackgroundWorker backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += new DoWorkEventHandler(BackgroundWorker_DoWork);
            backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(BackgroundWorker_ProgressChanged);
            backgroundWorker.WorkerReportsProgress = true;
            backgroundWorker.RunWorkerAsync();
        }

        private void BackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // -100 marks the start of a channel and shows its feed URL; any other value is the
            // batch percent sent after that channel finished.
            if (-100 == e.ProgressPercentage)
            {
                var channel = e.UserState as Channel;
                MainViewModel.Instance.dataStatusBar.statusText = channel.dataFeedUrl;
                onUpdated?.Invoke(this, null);

            }
            else
            {
                MainViewModel.Instance.dataStatusBar.progressValue = e.ProgressPercentage;
                var done = e.UserState as Channel;
                // isError was set by downloadFeed's catch, so this URL joins the failure list of
                // the current batch.
                if (done.isError) failedFeeds.Add(done.dataFeedUrl);
                // 100 means the batch counted in maxQueueLength is done; the feeds that failed in
                // it stay listed until the next batch.
                if (100 == e.ProgressPercentage)
                {
                    MainViewModel.Instance.dataStatusBar.statusText = failedFeeds.Count == 0 ? "Ready" : "Failed: " + string.Join(", ", failedFeeds);
                    failedFeeds.Clear();
                    onUpdated?.Invoke(this, null);
                }
            }
        }

        /// <summary>
        /// The loop polls every 500 ms; maxQueueLength is the queue length seen when a batch
        /// starts, and processedCount counts the channels dequeued in that batch.
        /// </summary>
        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var backgroundWorker = sender as BackgroundWorker;
            int processedCount = 0;
            int maxQueueLength = 0;

            while (true)
            {
                System.Threading.Thread.Sleep(500);

                int count = crawlerQueue.Count;
                if (0 < count)
                {
                    MainViewModel.Instance.dataStatusBar.statusText = "Ready";
                    MainViewModel.Instance.dataStatusBar.progressVisible = Visibility.Visible;
                    // Example: three queued feeds set maxQueueLength to 3, and the reports after
                    // each download are 33, 66 and 100.
                    if (maxQueueLength == 0) maxQueueLength = count;
                }
                else
                {
                    // An empty queue ends the batch: both counters reset, the progress bar hides
                    // and the loop waits an extra second.
                    processedCount = 0;
                    maxQueueLength = 0;
                    MainViewModel.Instance.dataStatusBar.progressVisible = Visibility.Collapsed;
                    System.Threading.Thread.Sleep(1000);
                    continue;
                }


                Channel channel = null;
                if (crawlerQueue.TryDequeue(out channel))
                {
                    backgroundWorker.ReportProgress(-100, channel);
                    downloadFeed(channel);

                    // processedCount is raised before the percent is computed, so the last channel
                    // of a batch reports 100.
                    backgroundWorker.ReportProgress(ProgressCalculator.calcPercent(maxQueueLength, ++processedCount), channel);
                }
            }
        }
        private void downloadFeed(Channel channel)
        {
            Feed feed;
            
            try
            {
                // Result blocks the worker thread until the read ends; a failed read throws here
                // and the store step is skipped.
                feed = FeedReader.ReadAsync(channel.dataFeedUrl).Result;

                // Invoke runs this on the UI thread and waits for it, so the loop moves on only
                // after the channel is written.
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    channel.setFeed(feed);
                    downloadImage(channel, feed);
                    ChannelRepository.writeChannel(channel, channel.parentObject);
                }));
            }
            catch (Exception)
            {
                channel.isError = true;
            }
        }
        /// <summary>
        /// Saves the feed image in the images data folder under the MD5 hex of its URL plus the URL
        /// path's extension, and stores that file name in channel.imageUrl; a feed without ImageUrl
        /// leaves imageUrl unchanged.
        /// </summary>
        public void downloadImage(Channel channel, Feed feed)
        {
            try
            {
                // если есть фото на сервер 
                if (!string.IsNullOrEmpty(feed.ImageUrl))
                {

                    using WebClient webClient = new WebClient();
                    string hash = HashHelper.getHash(feed.ImageUrl);
                    // Example: an image URL whose path ends in "logo.png" gives a 32-character hex
                    // name followed by ".png"; a path with no extension gives the bare hash.
                    string extension = Path.GetExtension(new System.Uri(feed.ImageUrl).LocalPath);
                    string imagePath = AppPaths.imagePath(hash + extension);
                    // An existing file is reused, so each distinct image URL is fetched once;
                    // imageUrl is set either way.
                    if (!File.Exists(imagePath))
                    {
                        webClient.DownloadFile(feed.ImageUrl, imagePath);
                    }
                    channel.imageUrl = hash + extension;

                }
            }
            catch (Exception e)
            {
                // Errors here, such as a relative URL or a missing images folder, show a message
                // box and do not mark the channel as failed.
                MessageBox.Show(e.Message, "RSS");
            }

        }
    }
}
