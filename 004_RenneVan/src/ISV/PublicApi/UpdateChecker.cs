using Newtonsoft.Json;
using System;
using System.Net.Http;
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
                    var ret = client.uploadStringAsync(ActivationManager.ApiBaseUrl + StringDecryptor.Decrypt("Mp4pesvPhPbJXnIB7sQu+VC1GnKEyfaN") + appCodeName, null).Result;
                    if (!string.IsNullOrEmpty(ret))
                    {
                        var r = JsonConvert.DeserializeObject<ApiResponse<ReleaseInfo>>(ret);
                        if ((r != null && new System.Version(r.Data.Name) != localVersion))
                        {
                            return r.Data;
                        }
                    }
                }
                catch
                {
                }

                return null;
            });//end Task.Run
        }
    }
}
