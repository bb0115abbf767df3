/*
 * Tests the RenneVan client parts against a local StandIn service: activation, update check, the
 * example licence program, crash and feedback reports, and the licence text encoding. Settings
 * such as ApiBaseUrl and ServiceUrl are static, so each test sets the ones it uses before calling.
 * Dispose stops the service.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using RenneVan;
using RenneVan.ISV;
using RenneVan.ISV.PublicApi;
using Xunit;

namespace Tests
{
    [Collection("service")]
    public class RenneVanTests : IDisposable
    {
        private readonly StandIn service = new StandIn();
        /// <summary>
        /// The folder is never created here; tests only check that nothing is written to it.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "rennevan-" + Guid.NewGuid());

        public void Dispose()
        {
            service.Dispose();
        }

        [Fact]
        public async Task ActivationManagerIsRefusedAndStoresNothing()
        {
            // Static settings last for the whole process; the "service" collection keeps these
            // tests from running alongside PlayerTests, which uses the same kind of service.
            ActivationManager.ApiBaseUrl = service.Url;
            ActivationManager.StoragePath = Path.Combine(folder, "activation.dat");

            ActivationResult result = await ActivationManager.Activate("KEY-1", "user@example.com", "1.0", "app");

            // With no answer at all the status would be Activated; a refusal that reached the
            // service gives Unknown, since its refusal word is a hidden string.
            Assert.Equal(ActivationResult.ActivationStatus.Unknown, result.Status);
            Assert.False(result.Succeeded);
            Assert.False(File.Exists(ActivationManager.StoragePath));
            // A new instance reads activation from StoragePath, which holds nothing.
            Assert.False(new ActivationManager().IsActivated);
        }

        [Fact]
        public async Task UpdateCheckerReturnsTheHeldReleaseOnly()
        {
            File.WriteAllText(Path.Combine(service.DataFolder, "player.json"),
                "{\"version\":\"2.1.0\",\"installUrl\":\"" + service.Url + "setup.exe\"}");

            // UpdateChecker takes its base address from ActivationManager.ApiBaseUrl.
            ActivationManager.ApiBaseUrl = service.Url;

            ReleaseInfo release = await UpdateChecker.CheckForUpdate("KEY-1", "player", new Version(1, 0));

            Assert.Equal("2.1.0", release.Name);
            Assert.Equal(service.Url + "setup.exe", release.DownloadUrl);
            // A code name with no stored release gives null.
            Assert.Null(await UpdateChecker.CheckForUpdate("KEY-1", "unknown", new Version(1, 0)));
        }

        [Fact]
        public void ExampleLicenceRequestIsRefusedAndLeavesNoLicence()
        {
            var output = new StringWriter();
            string licenseFile = Path.Combine(folder, "example.dat");
            // Console output is captured because the example program reports only through it.
            Console.SetOut(output);
            try
            {
                RenneVanExample.Program.Main(new[] { "user@example.com", "0123456789ABCDEF0123456789ABCDEF", service.Url, licenseFile });
            }
            finally
            {
                // Standard output is restored with AutoFlush, so later writes are not left in a
                // buffer.
                Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
            }

            // NoResponse would mean the request never reached the service.
            Assert.Contains("Activation: refused (Unknown)", output.ToString());
            Assert.Contains("IsRegistered: False", output.ToString());
            Assert.False(new LicenseStatus().IsValid);
            Assert.False(File.Exists(licenseFile));
        }

        [Fact]
        public void CrashReportAndFeedbackReachTheService()
        {
            CrashReporter.ServiceUrl = service.Url;
            FeedbackSender.ServiceUrl = service.Url;
            var crash = new CrashReport("", new InvalidOperationException("broken"));
            crash.app_name = "rss";
            crash.app_version = "1.2";

            CrashReporter.sendLogFail(crash);
            bool sent = FeedbackSender.sendReaction(new FeedbackReport { title = "Idea", feedback = "More feeds", reaction = "like", app_name = "rss" });

            Assert.True(sent);
            // Each kind of report is expected to arrive exactly once, as one stored JSON file.
            JObject stored = JObject.Parse(File.ReadAllText(Assert.Single(service.Reports("crash"))));
            Assert.Equal("rss", (string)stored["app_name"]);
            Assert.Equal("1.2", (string)stored["app_version"]);
            Assert.Contains("broken", (string)stored["exception"]);
            stored = JObject.Parse(File.ReadAllText(Assert.Single(service.Reports("feedback"))));
            Assert.Equal("Idea", (string)stored["title"]);
            Assert.Equal("More feeds", (string)stored["feedback"]);
            Assert.Equal("like", (string)stored["reaction"]);
        }

        [Fact]
        public void FeedbackWithTheServiceStoppedAnswersFalse()
        {
            FeedbackSender.ServiceUrl = service.Url;
            service.Dispose();

            // With the service stopped, sending answers false rather than throwing.
            Assert.False(FeedbackSender.sendReaction(new FeedbackReport { title = "Idea" }));
        }

        [Fact]
        public void LicenceFileEncodingAndCompressionRoundTrip()
        {
            // Text that compresses poorly, so that one Read of the GZip stream does not return it all.
            string text = "user@example.com\n" + string.Concat(Enumerable.Range(0, 1000).Select(i => Guid.NewGuid().ToString())) + "\nЖ";

            // The chain compresses to Base64, encodes, decodes and decompresses; the text ends
            // with a non-ASCII character, so multi-byte text is checked as well.
            Assert.Equal(text, StringHelper.DecompressFromBase64(HashHelper.Decode(HashHelper.Encode(StringHelper.CompressToBase64(text)))));
        }
    }
}
