/*
 * Shows the current news item and acts on it. Each handler reads the item fresh from
 * MainViewModel.Instance.currentNews rather than from the DataContext, and does nothing when it is
 * null. When the DataContext changes, the content goes into the empty_html template with a fixed
 * font, size, colour and line height. The read, unread and hide handlers change the item through
 * AppManager and then recount the unread totals.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using RSSReader.Data;
using RSSReader.Services.AppManager;

namespace RSSReader.Controls
{
    /// <summary>
    /// Shows MainViewModel.currentNews: title, date, link and content (in the empty_html
    /// template), with mark read / unread and hide.
    /// </summary>
    public partial class ArticleViewer : UserControl
    {
        public ArticleViewer()
        {
            InitializeComponent();
        }

        private NewsItem article
        {
            get { return MainViewModel.Instance.currentNews; }
        }

        private void article_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // An item with empty content falls back to its description, and no item gives an empty
            // page that is still wrapped in the template.
            string content = article == null ? "" : (string.IsNullOrEmpty(article.dataContent) ? article.dataDescription : article.dataContent);
            browser.NavigateToString(Properties.Resources.empty_html
                .Replace("{fontFace}", "Segoe UI").Replace("{fontSize}", "14px")
                .Replace("{textColor}", "#222222").Replace("{lineHeightSize}", "1.5")
                .Replace("{content}", content));
        }

        private void link_Click(object sender, RoutedEventArgs e)
        {
            if (article != null && !string.IsNullOrEmpty(article.dataLink))
            {
                Process.Start(new ProcessStartInfo(article.dataLink) { UseShellExecute = true });
            }
        }

        private void markRead_Click(object sender, RoutedEventArgs e)
        {
            if (article != null)
            {
                AppManager.markRead(article, true);
                // Recounting right after the change keeps the tree's unread numbers in step with
                // the item's new state.
                DataManager.refreshNewCounters();
            }
        }

        private void markUnread_Click(object sender, RoutedEventArgs e)
        {
            if (article != null)
            {
                AppManager.markRead(article, false);
                DataManager.refreshNewCounters();
            }
        }

        private void hide_Click(object sender, RoutedEventArgs e)
        {
            if (article != null)
            {
                AppManager.hideNewsItem(article);
                DataManager.refreshNewCounters();
            }
        }
    }
}
