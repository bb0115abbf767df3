/*
 * Describes one application within a product listing as deserialized by Newtonsoft: rating
 * figures, texts of several lengths, requirements, features, a platform, a version and
 * screenshots. Keys absent from the JSON keep the initial values, so strings stay empty and nested
 * objects stay non-null. An explicit JSON null still overwrites them.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenneVan.IsvProducts
{
    public class IsvApplication
    {
        /// <summary>
        /// Кол-во
        /// </summary>
        [JsonProperty(PropertyName = "rate_count")]
        public int applicationRateCount { get; set; }
        /// <summary>
        /// Оценка
        /// </summary>
        [JsonProperty(PropertyName = "rate_value")]
        public double applicationRateValue { get; set; }
        [JsonProperty(PropertyName = "name")]
        public string applicationName { get; set; } = "";
        [JsonProperty(PropertyName = "code_name")]
        public string ApplicationCodeName { get; set; } = "";
        [JsonProperty(PropertyName = "description_45")]
        public string applicationDescription45 { get; set; } = "";
        [JsonProperty(PropertyName = "description_80")]
        public string applicationDescription80 { get; set; } = "";
        [JsonProperty(PropertyName = "description_250")]
        public string applicationDescription250 { get; set; } = "";
        [JsonProperty(PropertyName = "description_450")]
        public string applicationDescription450 { get; set; } = "";
        [JsonProperty(PropertyName = "description_2000")]
        public string applicationDescription2000 { get; set; } = "";
        [JsonProperty(PropertyName = "requirements")]
        public string applicationRequirements { get; set; } = "";
        [JsonProperty(PropertyName = "features")]
        public string applicationFeatures { get; set; } = "";
        [JsonProperty(PropertyName = "platform")]
        public IsvPlatform applicationPlatform { get; set; } = new IsvPlatform();
        [JsonProperty(PropertyName = "version")]
        public IsvVersion ApplicationVersion { get; set; } = new IsvVersion();
        /// <summary>
        /// Screenshot entries are untyped; Newtonsoft fills each one with its own token objects,
        /// such as JObject for a JSON object.
        /// </summary>
        [JsonProperty(PropertyName = "screenshots")]
        public List<object> applicationScreenshots { get; set; } = new List<object>();
    }
}
