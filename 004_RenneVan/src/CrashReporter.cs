using System;
using Newtonsoft.Json;
using RenneVan.ISV;

namespace RenneVan
{
    /// <summary>
    /// What went wrong, sent as JSON with the fields the caller sets.
    /// </summary>
    public class CrashReport
    {
        public string app_name = "";
        public string app_version = "";
        public string app_language = "";
        public string api_token = "";
        public string comment = "";
        public string exception = "";

        public CrashReport(string comment, Exception exception)
        {
            this.comment = comment ?? "";
            this.exception = exception?.ToString() ?? "";
        }
    }

    public class CrashReporter
    {
        /// <summary>
        /// The service address; the program sets it from its settings.
        /// </summary>
        public static string ServiceUrl = "";

        /// <summary>
        /// Sends the report and answers whether the service accepted it; a failure never throws.
        /// </summary>
        public static bool sendLogFail(CrashReport report)
        {
            return Send(ServiceUrl, report);
        }

        internal static bool Send(string url, object report)
        {
            try
            {
                string answer = new ApiClient(url).PostSync("", JsonConvert.SerializeObject(report));
                return !string.IsNullOrEmpty(answer) && JsonConvert.DeserializeObject<ApiResponse<object>>(answer).Success;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
