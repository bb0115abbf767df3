/*
 * Asks the server for the latest release of an application on a thread-pool task, and returns that
 * release only when its version differs from the local one; otherwise it returns null.
 */
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace RenneVan.ISV.PublicApi
{
    public class UpdateChecker
    {
        public static Task<ReleaseInfo> CheckForUpdate(string activationKey, string appCodeName, System.Version localVersion)
        {
            return Task.Run<ReleaseInfo>(() =>
            {
                var client = new ApiClient("");
                try
                {
                    var answer = client.uploadStringAsync(ActivationManager.ApiBaseUrl + StringDecryptor.Decrypt("Mp4pesvPhPbJXnIB7sQu+VC1GnKEyfaN") + appCodeName, null).Result;
                    if (!string.IsNullOrEmpty(answer))
                    {
                        var response = JsonConvert.DeserializeObject<ApiResponse<ReleaseInfo>>(answer);
                        // Any inequality counts, so an older server version is returned too.
                        // System.Version compares all four parts, so a Name of "1.2" is not equal
                        // to 1.2.0.0.
                        if (response != null && new System.Version(response.Data.Name) != localVersion)
                        {
                            return response.Data;
                        }
                    }
                }
                catch
                {
                }

                // Reached on an empty answer, an equal version or any exception, including a Name
                // that does not parse as a version.
                return null;
            });
        }
    }
}
