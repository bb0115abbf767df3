/*
 * Request body for activation, serialized to JSON with key, email, machine and version fields.
 */
using System;
using Newtonsoft.Json;

namespace RenneVan.AIS
{
    public class DataActivationRequest
    {
        [JsonProperty(PropertyName = "key")]
        public string AppKey { get; set; } = "";
        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; } = "";
        [JsonProperty(PropertyName = "machine")]
        public string MachineName { get; set; } = "";

        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; } = "";

        /// <summary>
        /// Trims the key and upper-cases it, and trims the email and lower-cases it, so case and
        /// spacing differences do not change the request; null key or email throws. Machine name
        /// comes from the current environment.
        /// </summary>
        public DataActivationRequest(string withEmail, string andAppKey, string forVersion)
        {
            AppKey = andAppKey.Trim().ToUpper();
            Email = withEmail.Trim().ToLower();
            MachineName = Environment.MachineName;
            Version = forVersion;
        }
    }
}
