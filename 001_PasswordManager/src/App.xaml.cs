using System.IO;
using System.Windows;
using PasswordManager.Data;
using PasswordManager.Services;
using PasswordManager.Windows;
using RenneVan;

namespace PasswordManager
{
    public partial class App : Application
    {
        /// <summary>
        /// The licence notice, then the data file named in app.settings (first run: one in the
        /// application folder), then the main window.
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // The unlock dialog is shown only when the current user holds no licence; if it is
            // cancelled, the application ends before any settings or data file are touched.
            MainViewModel model = MainViewModel.GetInstance();
            model.IsUnlocked = LicenseChecker.IsCurrentUserLicensed();
            if (!model.IsUnlocked && new UnlockWindow().ShowDialog() != true)
            {
                Shutdown();
                return;
            }

            FileHelper.CreateFolder(AppPaths.AppFolder);
            AppSettings.Instance().Load();
            // An empty path means no file has been chosen yet, so a default in the application
            // folder is stored and saved for the next start.
            if (string.IsNullOrEmpty(AppSettings.Instance().Path))
            {
                AppSettings.Instance().Path = Path.Combine(AppPaths.AppFolder, "secrets.db");
                AppSettings.Instance().Save();
            }
            // False means the file isn't owned here; the application closes without loading any
            // folders.
            if (!model.OpenDataFile(AppPaths.DatabaseFileName))
            {
                MessageBox.Show("This data file belongs to another owner: " + AppPaths.DatabaseFileName, PasswordManager.Properties.Resources.AppTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                Shutdown();
                return;
            }
            model.LoadRootGroup();

            MainWindow = new MainWindow();
            // From here on, closing the main window ends the application whatever other windows
            // are open.
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            MainWindow.Show();
        }
    }
}
