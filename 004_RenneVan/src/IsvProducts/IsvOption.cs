/*
 * One option of a product: a months value, a name and a type, plus lists of prices and discounts.
 * Both lists start empty, so a missing JSON key leaves them empty rather than null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenneVan.IsvProducts
{
    public class IsvOption
    {
        [JsonProperty(PropertyName = "months")]
        public int optionMonths { get; set; }
        [JsonProperty(PropertyName = "name")]
        public string optionName { get; set; } = "";
        [JsonProperty(PropertyName = "type")]
        public string optionType { get; set; } = "";
        [JsonProperty(PropertyName = "prices")]
        public List<IsvPrice> optionPrices { get; set; } = new List<IsvPrice>();
        [JsonProperty(PropertyName = "discounts")]
        public List<IsvDiscount> optionDiscounts { get; set; } = new List<IsvDiscount>();
    }
}
