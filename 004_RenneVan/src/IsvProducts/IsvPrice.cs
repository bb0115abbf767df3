/*
 * One price entry of a product option: an amount, a title and a URL, each taken as sent.
 */
using Newtonsoft.Json;

namespace RenneVan.IsvProducts
{
    public class IsvPrice
    {
        [JsonProperty(PropertyName = "price")]
        public double pricePrice { get; set; }
        [JsonProperty(PropertyName = "title")]
        public string priceTitle { get; set; } = "";
        [JsonProperty(PropertyName = "url")]
        public string priceUrl { get; set; } = "";
    }
}
