// Part of the platform stand-in (see Program.cs): the PME and EBO single-use token servers.
namespace PlatformStandIn
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Threading.Tasks;
    using System.Web;
    using Framework.Web.Utilities;

    /// <summary>
    /// Gives a new token for the credentials of a user of the users file, and the empty GUID otherwise.
    /// </summary>
    public static class TokenServer
    {
        /// <summary>
        /// Starts answering on 127.0.0.1.
        /// </summary>
        /// <param name="port">The HTTP port.</param>
        public static void Start(int port)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(() =>
            {
                while (true)
                {
                    var context = listener.GetContext();
                    try
                    {
                        Answer(context);
                    }
                    catch (Exception exception)
                    {
                        // A request that can't be answered, such as Basic credentials that aren't base64, gets 400.
                        Console.Error.WriteLine("Token server: " + exception.Message);
                        try
                        {
                            context.Response.StatusCode = 400;
                            context.Response.Close();
                        }
                        catch (ObjectDisposedException)
                        {
                            // The listener has answered it already: 411 for a POST without a length.
                        }
                    }
                }
            });
        }

        private static void Answer(HttpListenerContext context)
        {
            var path = context.Request.Url.AbsolutePath;
            string token = null;
            if (path.Equals("/SystemDataService/Security/GetSingleUseToken", StringComparison.OrdinalIgnoreCase))
            {
                // PME: the credentials come as form fields.
                var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
                token = Token(form["userName"], form["password"]);
            }
            else if (path.Equals("/SingleUseToken/CreateToken", StringComparison.OrdinalIgnoreCase))
            {
                // EBO: the credentials come by a Basic challenge.
                var authorization = context.Request.Headers["Authorization"];
                if (authorization == null || !authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                {
                    context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"EBO\"");
                    context.Response.StatusCode = 401;
                    context.Response.Close();
                    return;
                }

                var credentials = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6).Trim()));
                var separator = credentials.IndexOf(':');
                token = separator < 0 ? Guid.Empty.ToString("D") : Token(credentials.Substring(0, separator), credentials.Substring(separator + 1));
            }

            if (token == null)
            {
                context.Response.StatusCode = 404;
                context.Response.Close();
                return;
            }

            var body = Encoding.UTF8.GetBytes(token);
            context.Response.ContentType = "text/plain";
            context.Response.Close(body, false);
        }

        /// <summary>
        /// The PME and EBO servers hold the domain accounts: a user of the users file with a fully qualified
        /// name, signing in with it and its password.
        /// </summary>
        private static string Token(string userName, string password)
        {
            var known = StubData.Users().Any(user => !string.IsNullOrEmpty(user.FullyQualifiedName)
                && string.Equals(user.FullyQualifiedName, userName, StringComparison.OrdinalIgnoreCase)
                && user.Password == password);
            return (known ? Guid.NewGuid() : Guid.Empty).ToString("D");
        }
    }
}
