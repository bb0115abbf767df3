/*
 * Lets the user type a feed URL, check it by reading the feed on a background thread, and confirm
 * it. check_Clicked starts a worker with the URL text, DoWork reads the feed, and
 * RunWorkerCompleted shows its title and enables OK only after a successful read.
 */
namespace RSSReader.Windows
{
    public partial class AddFeedDialog : System.Windows.Window
    {

        public AddFeedDialog()
        {
            InitializeComponent();
        }

        private void cancel_Clicked(object sender, System.Windows.RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog and becomes that call's
            // return value.
            this.DialogResult = false;
        }

        private void ok_Clicked(object sender, System.Windows.RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void check_Clicked(object sender, System.Windows.RoutedEventArgs e)
        {
            System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
            worker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BackgroundWorker_DoWork);
            worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.BackgroundWorker_RunWorkerCompleted);
            worker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.BackgroundWorker_ProgressChanged);
            worker.WorkerReportsProgress = true;
            worker.WorkerSupportsCancellation = true;
            // Each click starts a new worker with the text at that moment; if reads overlap,
            // whichever finishes last sets the title and the OK state.
            worker.RunWorkerAsync((object)textUrl.Text);
        }

        private void BackgroundWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {

        }

        private void BackgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // A failed read leaves Result null: the title is cleared and OK is disabled.
            if (e.Result is CodeHollow.FeedReader.Feed feed)
            {
                textTitle.Text = feed.Title;
                btnOk.IsEnabled = true;
            }
            else
            {
                textTitle.Text = "";
                btnOk.IsEnabled = false;
            }
        }

        private void BackgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            string url = e.Argument.ToString();
            try
            {
                // Result blocks this worker thread, not the UI; any read failure is caught and
                // becomes a null Result.
                e.Result = CodeHollow.FeedReader.FeedReader.ReadAsync(url).Result;
            }
            catch (System.Exception)
            {
                e.Result = null;
            }
        }
    }
}
