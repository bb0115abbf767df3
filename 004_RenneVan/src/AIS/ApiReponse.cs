/*
 * Generic envelope deserialized from server replies: a result string plus a typed data payload.
 */
namespace RenneVan.AIS
{
    using Newtonsoft.Json;

    public class ApiReponse<T>
    {
        [JsonProperty(PropertyName = "result")]
        public string resultMessage { get; set; } = "";
        [JsonProperty(PropertyName = "data")]
        public T Data { get; set; }
    }
}
