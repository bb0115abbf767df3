using Newtonsoft.Json;

namespace RenneVan.IsvProducts
{
    /// <summary>
    /// The IsvVersion class holds information about a version of an IsvProduct.
    /// </summary>
    public class IsvVersion
    {
        /// <summary>
        /// The version name/number. (ex. 1.2.3 or Beta2 or Stable for example)
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string VersionName { get; set; } = "";
        /// <summary>
        /// The date when this version was released.
        /// </summary>
        [JsonProperty(PropertyName = "release_date")]
        public long versionReleaseDate { get; set; }
        /// <summary>
        /// The date this version object was created by the AIS. (It's distinct from the date the version was "released").
        /// </summary>
        [JsonProperty(PropertyName = "created_at")]
        public long versionCreatedAt { get; set; }
        /// <summary>
        /// The version's changelog url.
        /// </summary>
        [JsonProperty(PropertyName = "changelog_url")]
        public string versionChangelogUrl { get; set; } = "";
        /// <summary>
        /// The version's download url.
        /// </summary>
        [JsonProperty(PropertyName = "url")]
        public string versionUrl { get; set; } = "";
        /// <summary>
        /// The version's url type. (internal, external, widget, etc.)
        /// </summary>
        [JsonProperty(PropertyName = "url_type")]
        public string versionUrlType { get; set; } = "";
        /// <summary>
        /// The size of the file.
        /// </summary>
        [JsonProperty(PropertyName = "file_size")]
        public long versionFileSize { get; set; }
    }
}
