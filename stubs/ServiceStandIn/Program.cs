// Stand-in for the maker's service (licence activation, update check, crash reports, feedback),
// which can't be had here. It listens on 127.0.0.1 only and tells requests apart by what they carry:
// - a licence or activation request is always refused;
// - an update request gets the release that DATA_FOLDER holds for its code name (CODENAME.json,
//   a RenneVan.UpdateInfo), or nothing;
// - a crash report or feedback is stored as a file under DATA_FOLDER/reports and accepted.
// Start: dotnet run --project stubs/ServiceStandIn -- PORT DATA_FOLDER
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace ServiceStandIn
{
    public class Program
    {
        const string Refused = "{\"result\":\"refused\",\"success\":false,\"error\":\"refused\",\"data\":null}";
        const string Accepted = "{\"result\":\"accepted\",\"success\":true,\"error\":\"\",\"data\":true}";

        public static void Main(string[] args)
        {
            Start(int.Parse(args[0]), args[1]);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Serves in the background until the returned listener is stopped.
        /// </summary>
        public static HttpListener Start(int port, string dataFolder)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Service stand-in on http://127.0.0.1:" + port + "/, data in " + dataFolder);
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    try
                    {
                        string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                        byte[] answer = Encoding.UTF8.GetBytes(Answer(context.Request, body, dataFolder));
                        context.Response.ContentType = "application/json";
                        context.Response.OutputStream.Write(answer, 0, answer.Length);
                    }
                    catch (Exception e) { Console.WriteLine(e.Message); context.Response.StatusCode = 500; }
                    context.Response.Close();
                }
            });
            return listener;
        }

        static string Answer(HttpListenerRequest request, string body, string dataFolder)
        {
            if ((request.ContentType ?? "").StartsWith("application/x-www-form-urlencoded"))
            {
                // The Player's update check posts codeName, current and lic; any other form is refused.
                string codeName = HttpUtility.ParseQueryString(body)["codeName"];
                return codeName == null ? Refused : Release(dataFolder, codeName) ?? "";
            }
            if (request.HttpMethod == "GET")
            {
                // UpdateChecker asks with the code name at the end of the address.
                string release = Release(dataFolder, request.Url.Segments[request.Url.Segments.Length - 1]);
                if (release == null) return "";
                JsonNode info = JsonNode.Parse(release);
                return new JsonObject
                {
                    ["success"] = true,
                    ["data"] = new JsonObject { ["name"] = (string)info["version"], ["url"] = (string)info["installUrl"] }
                }.ToJsonString();
            }
            JsonObject json = null;
            try { json = JsonNode.Parse(body) as JsonObject; } catch (Exception) { }
            if (json != null && (json.ContainsKey("exception") || json.ContainsKey("feedback")))
            {
                string folder = Path.Combine(dataFolder, "reports");
                Directory.CreateDirectory(folder);
                string kind = json.ContainsKey("feedback") ? "feedback" : "crash";
                File.WriteAllText(Path.Combine(folder, kind + "-" + Guid.NewGuid() + ".json"), body);
                return Accepted;
            }
            return Refused;
        }

        static string Release(string dataFolder, string codeName)
        {
            string path = Path.Combine(dataFolder, Path.GetFileName(codeName) + ".json");
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }
    }
}
