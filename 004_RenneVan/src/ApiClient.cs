using System;
using System.Collections.Specialized;
using System.Net;
using System.Threading.Tasks;

namespace RenneVan
{
    /// <summary>
    /// Calls the service through HttpRequester. Every url is appended to the base address given to
    /// the constructor. A failed call (no server, an error status) returns null instead of throwing.
    /// </summary>
    public class ApiClient
    {
        private readonly string baseUrl;

        public ApiClient(string baseUrl)
        {
            this.baseUrl = baseUrl ?? "";
        }

        public string PostSync(string url, string json)
        {
            return Request(url, "POST", "application/json", json);
        }

        public string uploadJson(string url, string json)
        {
            return PostSync(url, json);
        }

        /// <summary>
        /// Posts the values as a form; with no values it sends a GET.
        /// </summary>
        public Task<string> uploadStringAsync(string url, NameValueCollection values)
        {
            return Task.Run(() => values == null ? Request(url, "GET", "application/json", null) : Post(url, values));
        }

        public string Post(string path, NameValueCollection values)
        {
            string body = "";
            foreach (string name in values)
            {
                body += (body == "" ? "" : "&") + WebUtility.UrlEncode(name) + "=" + WebUtility.UrlEncode(values[name] ?? "");
            }
            return Request(path, "POST", "application/x-www-form-urlencoded", body);
        }

        private string Request(string url, string method, string contentType, string body)
        {
            try
            {
                var requester = new HttpRequester(baseUrl + url, method, contentType);
                return body == null ? requester.Fetch() : requester.Send(body);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
