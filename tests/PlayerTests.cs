/*
 * Drives the Player's update check as a form post through ApiClient to a local StandIn service and
 * reads the JSON answer as an UpdateInfo. Each test instance gets its own service, and Dispose
 * shuts it down.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using Newtonsoft.Json;
using RenneVan;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The Player's update check as MainWindow.Worker_CheckForUpdates makes it: a form post of
    /// codeName, current and lic through ApiClient, answered with an UpdateInfo.
    /// </summary>
    [Collection("service")]
    public class PlayerTests : IDisposable
    {
        /// <summary>
        /// Created for each test instance, so every test starts with an empty data folder.
        /// </summary>
        private readonly StandIn service = new StandIn();

        public void Dispose()
        {
            service.Dispose();
        }

        private UpdateInfo CheckForUpdates(string codeName)
        {
            NameValueCollection webParameters = new NameValueCollection();
            webParameters["codeName"] = codeName;
            // bool.ToString gives "True", which is the form value sent.
            webParameters["current"] = true.ToString();
            webParameters["lic"] = new LicenseStatus().LicenseKey;
            string responseRaw = new ApiClient(service.Url).Post("n0arKJ4pijL6FB/3N7Zex1uwEO6ig4RrwaKyxMlaS9khU45c1/3FTzpXbUVrPDs9", webParameters);
            return JsonConvert.DeserializeObject<UpdateInfo>(responseRaw);
        }

        [Fact]
        public void UpdateCheckGetsTheHeldReleaseOnly()
        {
            // A player.json in the service's data folder is the release the service holds for the
            // code name "player".
            File.WriteAllText(Path.Combine(service.DataFolder, "player.json"),
                "{\"version\":\"1.5.0\",\"installUrl\":\"" + service.Url + "setup.exe\"}");

            UpdateInfo release = CheckForUpdates("player");

            Assert.Equal(service.Url + "setup.exe", release.installUrl);
            Assert.True(release.IsNewerThan(new Version(1, 0, 0, 0)));
            // An equal version is not newer, so only a strictly higher release counts.
            Assert.False(release.IsNewerThan(new Version(1, 5, 0, 0)));
            // A code name with no stored release is expected to deserialize to null.
            Assert.Null(CheckForUpdates("other"));
        }
    }
}
