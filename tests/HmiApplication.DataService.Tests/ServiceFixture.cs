namespace HmiApplication.DataService.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.Net.Http;
    using System.Text;
    using Newtonsoft.Json.Linq;
    using Xunit;

    /// <summary>
    /// Starts the whole service with the README's start command (scripts/start) and stops it afterwards.
    /// </summary>
    public sealed class ServiceFixture : IDisposable
    {
        /// <summary>
        /// The signed-in user that holds every privilege.
        /// </summary>
        public const string Operator = "operator:operator-pass";

        private static readonly HttpClient _client = new HttpClient(new HttpClientHandler
        {
            AllowAutoRedirect = false,
            AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
        }) { BaseAddress = new Uri("http://127.0.0.1:8080/") };

        /// <summary>
        /// Initializes a new instance of the ServiceFixture class: starts the service.
        /// </summary>
        public ServiceFixture()
        {
            RunScript("start");
        }

        /// <summary>
        /// Gets the repository's root folder.
        /// </summary>
        public static string Root
        {
            get
            {
                var folder = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(folder, "HmiApplication.slnx")))
                {
                    folder = Path.GetDirectoryName(folder.TrimEnd('/'));
                }

                return folder;
            }
        }

        /// <summary>
        /// Stops the service.
        /// </summary>
        public void Dispose()
        {
            RunScript("stop");
        }

        /// <summary>
        /// Sends a request through nginx.
        /// </summary>
        /// <param name="method">GET, POST or DELETE.</param>
        /// <param name="path">The path and query.</param>
        /// <param name="body">The body, or null.</param>
        /// <param name="user">name:password for Basic sign-in, or null.</param>
        /// <returns>The response.</returns>
        public static HttpResponseMessage Send(string method, string path, string body = null, string user = Operator)
        {
            return SendContent(method, path, body == null ? null : new StringContent(body, Encoding.UTF8, "application/json"), user);
        }

        /// <summary>
        /// Sends a request with any content through nginx.
        /// </summary>
        public static HttpResponseMessage SendContent(string method, string path, HttpContent content, string user)
        {
            var request = new HttpRequestMessage(new HttpMethod(method), path) { Content = content };
            if (user != null)
            {
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(user)));
            }

            return _client.SendAsync(request).Result;
        }

        /// <summary>
        /// Sends a request that must succeed and reads its JSON answer.
        /// </summary>
        public static JToken Json(string method, string path, string body = null, string user = Operator)
        {
            var response = Send(method, path, body, user);
            var text = response.Content.ReadAsStringAsync().Result;
            Assert.True(response.IsSuccessStatusCode, (int)response.StatusCode + " " + text);
            return JToken.Parse(text);
        }

        private static void RunScript(string name)
        {
            var process = Process.Start(new ProcessStartInfo("bash", Path.Combine(Root, "scripts", name)) { UseShellExecute = false });
            process.WaitForExit();
            if (process.ExitCode != 0)
            {
                throw new InvalidOperationException("scripts/" + name + " failed with " + process.ExitCode);
            }
        }
    }

    /// <summary>
    /// The tests that share the started service.
    /// </summary>
    [CollectionDefinition("Service")]
    public sealed class ServiceCollection : ICollectionFixture<ServiceFixture>
    {
    }
}
