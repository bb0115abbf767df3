using System;
using System.IO;

namespace RSSReader.Data
{
    /*
        Фалы с настройками и т.п. для приложения
    */
    public class AppPaths
    {
        /*
            Путь к файлу настроек приложения
        */
        public static string GetAppDataFolder(string folderName)
        {
            // The result always ends with a backslash, so callers can append a file name directly.
            string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + folderName + "\\";
            return path;
        }

        /// <summary>
        /// The folder that holds the settings file, the database file and the feed images.
        /// </summary>
        public static string dataFolder = GetAppDataFolder("RSSReader");

        public static string dataSettingsPath
        {
            get { return Path.Combine(dataFolder, "settings.json"); }
        }

        public static string databasePath
        {
            get { return Path.Combine(dataFolder, "library.db"); }
        }

        public static string imagePath(string fileName)
        {
            return Path.Combine(dataFolder, "images", fileName);
        }

        public static void EnsureDirectories()
        {
            EnsureDirectory(dataFolder);
            EnsureDirectory(Path.Combine(dataFolder, "images"));
        }

        public static void EnsureDirectory(string path)
        {
            try
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

            }
            catch { }
        }
    }
}
