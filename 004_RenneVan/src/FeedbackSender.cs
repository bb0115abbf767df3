namespace RenneVan
{
    /// <summary>
    /// A user's feedback, sent as JSON with the fields the caller sets.
    /// </summary>
    public class FeedbackReport
    {
        public string app_name = "";
        public string app_version = "";
        public string api_token = "";
        public string title = "";
        public string feedback = "";
        public string reaction = "";
    }

    public class FeedbackSender
    {
        /// <summary>
        /// The service address; the program sets it from its settings.
        /// </summary>
        public static string ServiceUrl = "";

        /// <summary>
        /// Answers whether the service accepted the report; a failure never throws.
        /// </summary>
        public static bool sendReaction(FeedbackReport report)
        {
            return CrashReporter.Send(ServiceUrl, report);
        }
    }
}
