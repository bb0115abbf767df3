/*
 * Activates the licence. The activate handler rejects a blank e-mail or key. It then asks
 * AppLicense for a licence file, passing the e-mail, the key and the App's version. It closes the
 * window only when that request succeeded and App.License then reads valid; any other outcome
 * shows the same invalid-code message.
 */
using System.Diagnostics;
using System.Windows;
using RenneVan.AIS;

namespace Player.Windows
{
    /// <summary>
    /// Sends the e-mail and key to the service through AppLicense; only a licence file the service
    /// grants makes the Player's licence valid.
    /// </summary>
    public partial class ActivationWindow : Window
    {
        public ActivationWindow()
        {
            InitializeComponent();
        }

        private void ActivateButton_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(textEmail.Text) || string.IsNullOrWhiteSpace(textKey.Text))
            {
                textStatus.Text = Properties.Resources.InvalidRegistrationCodeEntered;
                return;
            }
            App app = (App)Application.Current;
            DataActivationResult result = AppLicense.requestLicenseFile(textEmail.Text, textKey.Text, app.GetAppVersion().ToString(), "");
            if (result.Success && app.License.IsValid)
            {
                Close();
                return;
            }
            textStatus.Text = Properties.Resources.InvalidRegistrationCodeEntered;
        }

        private void OrderButton_Click(object sender, RoutedEventArgs e)
        {
            // UseShellExecute hands the URL to the shell, which opens it with its default handler,
            // instead of starting the URL as a program.
            Process.Start(new ProcessStartInfo(Properties.Resources.WebSiteUrl) { UseShellExecute = true });
        }
    }
}
