using Newtonsoft.Json;
using System.Net.Http;

namespace RenneVan.IsvProducts
{
    public class IsvPlatform
    {
        [JsonProperty(PropertyName = "name")]
        public string PlatformName { get; set; } = "";
    }
}
