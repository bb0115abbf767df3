using System;
using System.IO;

namespace RSSReader.Services
{
    /*
        Фалы с настройками и т.п. для приложения
    */
    public class AppDataPaths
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
