/*
 * Reply whose JSON holds a single boolean result field.
 */
using Newtonsoft.Json;

namespace RenneVan.AIS
{
    public class DataActivationState
    {
        [JsonProperty(PropertyName = "result")]
        public bool Result { get; set; }
    }
}
