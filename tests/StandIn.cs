using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Tests
{
    /// <summary>
    /// The service stand-in on a free loopback port, with its own data folder.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        public readonly string Url;
        public readonly string DataFolder = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid());
        private readonly HttpListener listener;

        public StandIn()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Directory.CreateDirectory(DataFolder);
            listener = ServiceStandIn.Program.Start(port, DataFolder);
            Url = "http://127.0.0.1:" + port + "/";
        }

        public string[] Reports(string kind)
        {
            string folder = Path.Combine(DataFolder, "reports");
            // Returns an empty array if no reports folder exists yet; kind "x" matches files like
            // "x-1.json".
            return Directory.Exists(folder) ? Directory.GetFiles(folder, kind + "-*.json") : new string[0];
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
