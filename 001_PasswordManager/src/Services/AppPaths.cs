/*
 * Resolves the file locations the program reads and writes. AppFolder and AppFolderName both
 * return the folder that FileHelper.GetAppDataFolder gives for "Secrets Guard", and the app
 * settings, generator settings and secrets file paths are built under that folder with
 * Path.Combine. DatabaseFileName is not fixed here. It is read from the Path of the AppSettings
 * instance on every access, so it follows whatever that setting currently holds.
 */
using PasswordManager.Data;
using RenneVan;

namespace PasswordManager.Services
{
    public static class AppPaths
    {
        public static string AppFolder
        {
            get
            {
                return
                FileHelper.GetAppDataFolder("Secrets Guard");
            }
        }
        public static string DatabaseFileName
        {
            get
            {
                return AppSettings.Instance().Path;
            }
        }

        public static string AppSettingsPath
        {
            get
            {
                return System.IO.Path.Combine(   AppFolder  , "app.settings");
            }
        }
        public static string GeneratorSettingsPath
        {
            get
            {
                return System.IO.Path.Combine(   AppFolder  , "generator.settings");
            }
        }
        public static string AppFolderName
        {
            get
            {
                return
                    FileHelper.GetAppDataFolder("Secrets Guard");
            }
        }
        public static string SecretsFilePath
        {
            get
            {
                return System.IO.Path.Combine(   AppFolder  , "secrets_guard.bin");
            }
        }
    }

}
