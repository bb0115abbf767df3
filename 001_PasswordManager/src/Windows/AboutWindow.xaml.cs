/*
 * Shows the license status and assembly version, using the shared MainViewModel singleton as its
 * binding context. On load, and after a confirmed deactivation, it asks LicenseChecker again,
 * writes the answer to the singleton's IsUnlocked flag, and sets the deactivate button and
 * registration texts to match. Deactivation deletes the secrets file before that refresh.
 */
using System.Windows;
using PasswordManager.Services;
using RenneVan;
using System.Windows.Input;

namespace PasswordManager.Windows
{
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
            DataContext = MainViewModel.GetInstance();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            updateUI();
        }

        private void updateUI()
        {
            // This writes to the shared singleton rather than a local, so anything else bound to
            // IsUnlocked also sees the refreshed state.
            MainViewModel.GetInstance().IsUnlocked = LicenseChecker.IsCurrentUserLicensed();
            if (MainViewModel.GetInstance().IsUnlocked)
            {
                DeactivateButton.IsEnabled = true;
                LicenseText.Text = LicenseChecker.GetLicensedUser();
                registeredTo.Text = PasswordManager.Properties.Resources.RegisteredTo;
            }
            else
            {
                DeactivateButton.IsEnabled = false;
                LicenseText.Text = "";
                registeredTo.Text = PasswordManager.Properties.Resources.UnregisteredVersion;
            }

            VersionText.Text = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Deactivate_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBoxResult.Yes ==
                MessageBox.Show(PasswordManager.Properties.Resources.Question_DeactivateThisCopy, PasswordManager.Properties.Resources.AppTitle, MessageBoxButton.YesNo,
                    MessageBoxImage.Question))
            {
                // updateUI runs after the delete so the labels and button show whatever
                // LicenseChecker reports once the file is gone.
                FileHelper.DeleteFile(AppPaths.SecretsFilePath);
                updateUI();
            }
        }

        private void Hyperlink_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // UseShellExecute lets the shell open the resource string with its default handler
            // instead of starting it as an executable.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(PasswordManager.Properties.Resources.TextUrlWebSite) { UseShellExecute = true });
        }
    }
}
