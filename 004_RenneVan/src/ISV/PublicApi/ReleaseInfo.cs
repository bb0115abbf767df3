/*
 * Carries one release record from the update service; Newtonsoft maps each JSON key onto its
 * property, and UpdateChecker parses Name as a version to compare with the running build.
 */
using Newtonsoft.Json;

namespace RenneVan.ISV.PublicApi
{
    public class ReleaseInfo
    {
        [JsonProperty(PropertyName = "release_date")]
        public long ReleaseDate { get; set; }
        [JsonProperty(PropertyName = "file_size")]
        public long FileSize { get; set; }
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; } = "";
        [JsonProperty(PropertyName = "url")]
        public string DownloadUrl { get; set; } = "";
        [JsonProperty(PropertyName = "changelog_url")]
        public string ChangelogUrl { get; set; } = "";
    }
}
