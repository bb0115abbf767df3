/*
 * Top of the catalogue model: one product with icon strings for seven sizes from 16 to 1024, a
 * category, three description lengths, a URL, a title screenshot, its options and the applications
 * it contains. Deserializing a product fills the whole tree, down through IsvOption to IsvPrice
 * and IsvDiscount, and through IsvApplication to its platform and version. Every string and both
 * lists start empty, so absent keys never leave nulls, though an explicit JSON null still does.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenneVan.IsvProducts
{
    public class IsvProduct
    {
        [JsonProperty(PropertyName = "name")]
        public string ProductName { get; set; } = "";
        [JsonProperty(PropertyName = "icon_x16")]
        public string productIcon16 { get; set; } = "";
        [JsonProperty(PropertyName = "icon_x32")]
        public string productIcon32 { get; set; } = "";
        [JsonProperty(PropertyName = "icon_x64")]
        public string productIcon64 { get; set; } = "";
        [JsonProperty(PropertyName = "icon_x128")]
        public string productIcon128 { get; set; } = "";
        [JsonProperty(PropertyName = "icon_x256")]
        public string productIcon256 { get; set; } = "";
        [JsonProperty(PropertyName = "icon_x512")]
        public string productIcon512 { get; set; } = "";
        [JsonProperty(PropertyName = "icon_x1024")]
        public string productIcon1024 { get; set; } = "";
        [JsonProperty(PropertyName = "category")]
        public string productCategory { get; set; } = "";
        [JsonProperty(PropertyName = "description_short")]
        public string productDescriptionShort { get; set; } = "";
        [JsonProperty(PropertyName = "description_medium")]
        public string productDescriptionMedium { get; set; } = "";
        [JsonProperty(PropertyName = "description_long")]
        public string productDescriptionLong { get; set; } = "";
        [JsonProperty(PropertyName = "url")]
        public string productUrl { get; set; } = "";
        [JsonProperty(PropertyName = "title_screenshot")]
        public string productTitleScreenshot { get; set; } = "";
        /// <summary>
        /// Options and applications are separate lists; nothing here links an option to an
        /// application.
        /// </summary>
        [JsonProperty(PropertyName = "options")]
        public List<IsvOption> productOptions { get; set; } = new List<IsvOption>();
        [JsonProperty(PropertyName = "applications")]
        public List<IsvApplication> productApplications { get; set; } = new List<IsvApplication>();
    }
}
