/*
 * Modal about dialog: on load it shows the executing assembly's version, the website text opens
 * the site, and OK closes the dialog.
 */
using System.Reflection;
using System.Windows;
using System.Diagnostics;

namespace RSSReader.Windows
{
    public partial class AboutWindow
    {
        public AboutWindow()
        {
            InitializeComponent();
        }

        private void myWindow_Loaded(object sender, RoutedEventArgs e)
        {
            versionText.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        private void websiteTextBlock_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // UseShellExecute lets the shell open the URL with the default handler.
            Process.Start(new ProcessStartInfo(Properties.Resources.WebSite) { UseShellExecute = true });
        }

        private void ok_Clicked(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
