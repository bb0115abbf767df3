/*
 * Plain record of an available update's version, date, size and URLs, built empty or from an
 * UpdateInfo object.
 */
namespace RenneVan.Data_Classes
{
    public class UpdateRecord
    {
        public UpdateRecord() 
        {
            Version = "";
            Date = "";
            Size = "";
            DownloadUrl = "";
            ChangelogUrl = "";
            Checksum = "";
        }
        /// <summary>
        /// Copies version, date and size; the download URL comes from Description, while changelog
        /// and checksum stay empty.
        /// </summary>
        public UpdateRecord(RenneVan.UpdateInfo updateInfo)
        {
            Version = updateInfo.version;
            Date = updateInfo.date;
            Size = updateInfo.size;
            DownloadUrl = updateInfo.Description;
            ChangelogUrl = "";
            Checksum = "";
        }
        public string Version { get; set; }
        public string Date { get; set; }
        public string Size { get; set; }
        public string DownloadUrl { get; set; }
        public string ChangelogUrl { get; set; }
        public string Checksum { get; set; }
    }
}
