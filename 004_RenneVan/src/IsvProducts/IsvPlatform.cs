/*
 * Wraps the platform name reported for an application.
 */
using Newtonsoft.Json;

namespace RenneVan.IsvProducts
{
    public class IsvPlatform
    {
        [JsonProperty(PropertyName = "name")]
        public string PlatformName { get; set; } = "";
    }
}
