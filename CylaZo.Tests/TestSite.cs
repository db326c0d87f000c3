/*
 * Hosts the Web API in memory for the tests. The static constructor points the database at a fresh
 * temporary folder and runs WebApiApplication.Register. Get sends requests through the shared
 * HttpServer with optional Basic credentials, and Data resolves the same data service the site
 * uses. Courier writes the courier stub's data file and starts the stub process once. The server,
 * folder and stub are shared statics, so test parallelization is turned off for the assembly.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Web.Http;
using CylaZo.Data.Services;
using CylaZo.Web;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CylaZo.Tests
{
    /// <summary>
    /// The site as WebApiApplication.Register joins it, on a database file of the tests' own and the courier stand-in.
    /// </summary>
    public static class TestSite
    {
        /// <summary>
        /// A new folder for each test run, so every run starts with its own database file and
        /// courier data.
        /// </summary>
        private static readonly string Folder = Path.Combine(Path.GetTempPath(), "cylazo-tests-" + Guid.NewGuid().ToString("N"));
        private static readonly string CourierData = Path.Combine(Folder, "kuaidi100.json");
        private static readonly HttpConfiguration Config = new HttpConfiguration();
        private static readonly HttpServer Server = new HttpServer(Config);

        static TestSite()
        {
            Directory.CreateDirectory(Folder);
            // This must be set before Register, which runs the schema at once. ADO.NET expands
            // |DataDirectory| in connection strings from this app-domain value.
            AppDomain.CurrentDomain.SetData("DataDirectory", Folder);
            WebApiApplication.Register(Config);
        }

        /// <summary>
        /// Resolved from the root resolver, not from a request scope, each time it is read.
        /// </summary>
        public static ICurrencyService Data => (ICurrencyService)Config.DependencyResolver.GetService(typeof(ICurrencyService));

        public static JObject Get(string url, string user = null, int status = 200)
        {
            // disposeHandler is false, so disposing the client keeps the shared HttpServer usable
            // for later calls.
            using (var client = new HttpClient(Server, false))
            {
                if (user != null)
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(user)));
                var response = client.GetAsync("http://localhost/api/" + url).Result;
                // The status is checked before parsing, so error bodies can be tested by passing
                // the expected status.
                Assert.Equal(status, (int)response.StatusCode);
                return JObject.Parse(response.Content.ReadAsStringAsync().Result);
            }
        }

        private static Process _courier;

        /// <summary>
        /// Writes the stand-in's data file and starts stubs/kuaidi100 on the port that App.config names.
        /// </summary>
        public static void Courier(object data)
        {
            File.WriteAllText(CourierData, JObject.FromObject(data).ToString());
            // Only the first call starts the stub; later calls just rewrite its data file.
            if (_courier != null)
                return;
            var root = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test output folder to the first directory that holds stubs. That
            // directory becomes the working directory for the relative script path.
            while (!Directory.Exists(Path.Combine(root, "stubs")))
                root = Path.GetDirectoryName(root);
            var port = new Uri(ConfigurationManager.AppSettings["Kuaidi100QueryUrl"]).Port;
            _courier = Process.Start(new ProcessStartInfo("python3", $"stubs/kuaidi100/server.py {port} \"{CourierData}\"") { WorkingDirectory = root, UseShellExecute = false });
            AppDomain.CurrentDomain.DomainUnload += (s, e) => _courier.Kill();
            // Waits for the stub to accept TCP connections, trying up to 100 times at 100 ms,
            // about 10 seconds. If the stub never answers, the method returns anyway.
            for (var i = 0; i < 100; i++)
            {
                try { new System.Net.Sockets.TcpClient("127.0.0.1", port).Close(); return; }
                catch (System.Net.Sockets.SocketException) { System.Threading.Thread.Sleep(100); }
            }
        }
    }
}
