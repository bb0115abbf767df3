using System;
using System.IO;

namespace RenneVan
{
    public class FileHelper
    {
        /// <summary>
        /// A missing file is no error.
        /// </summary>
        public static void DeleteFile(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        public static void CreateFolder(string path)
        {
            Directory.CreateDirectory(path);
        }

        public static void CreateDirectory(string path)
        {
            CreateFolder(path);
        }

        /// <summary>
        /// The folder of the user's application data for this name.
        /// </summary>
        public static string GetAppDataFolder(string name)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), name);
        }

        /// <summary>
        /// The same folder ending with a separator, so callers can append a file name directly.
        /// </summary>
        public static string GetDataDirectory(string appName)
        {
            return GetAppDataFolder(appName) + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Before a file is written: its folder exists and no older file stands in its place.
        /// </summary>
        public static void PrepareFile(string path)
        {
            CreateFolder(Path.GetDirectoryName(path));
            DeleteFile(path);
        }
    }
}
