/*
 * Holds one discount offered on a product option: old and new prices, a percentage, and text
 * fields for title, promo, type, coupon and link. Nothing here relates the prices to the percent,
 * so each value is taken exactly as the server sends it.
 */
using Newtonsoft.Json;

namespace RenneVan.IsvProducts
{
    public class IsvDiscount
    {
        [JsonProperty(PropertyName = "price_old")]
        public double discountPriceOld { get; set; }
        [JsonProperty(PropertyName = "price_new")]
        public double discountPriceNew { get; set; }
        [JsonProperty(PropertyName = "percent")]
        public int discountPercent { get; set; }
        [JsonProperty(PropertyName = "title")]
        public string discountTitle { get; set; } = "";
        [JsonProperty(PropertyName = "promo")]
        public string discountPromo { get; set; } = "";
        [JsonProperty(PropertyName = "type")]
        public string discountType { get; set; } = "";
        [JsonProperty(PropertyName = "coupon")]
        public string discountCoupon { get; set; } = "";
        [JsonProperty(PropertyName = "link")]
        public string discountLink { get; set; } = "";
    }
}
