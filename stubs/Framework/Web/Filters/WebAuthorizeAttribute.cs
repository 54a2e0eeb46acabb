// Stand-in for the Framework.Web library's sign-in filter: the sign-in service isn't here, so
// HTTP Basic credentials are checked against the users file in stubs/data (see README).
namespace Framework.Web.Filters
{
    using System;
    using System.Linq;
    using System.Security.Principal;
    using System.Text;
    using System.Web.Mvc;
    using Framework.Web.Types.Authorization;
    using Framework.Web.Utilities;

    /// <summary>
    /// Lets a request through when its Basic credentials name a user of the users file who holds the privilege.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true)]
    public sealed class WebAuthorizeAttribute : FilterAttribute, IAuthorizationFilter
    {
        private readonly string _privilege;

        /// <summary>
        /// Initializes a new instance of the WebAuthorizeAttribute class for any signed-in user.
        /// </summary>
        public WebAuthorizeAttribute()
        {
        }

        /// <summary>
        /// Initializes a new instance of the WebAuthorizeAttribute class for users holding a privilege.
        /// </summary>
        /// <param name="privilege">The privilege that the user must hold.</param>
        public WebAuthorizeAttribute(string privilege)
        {
            _privilege = privilege;
        }

        /// <summary>
        /// Answers 401 with a Basic challenge for missing or wrong credentials, 403 for a user without the
        /// privilege, and otherwise makes that user the request's User.
        /// </summary>
        /// <param name="filterContext">The authorization context.</param>
        public void OnAuthorization(AuthorizationContext filterContext)
        {
            var user = FindUser(filterContext.HttpContext.Request.Headers["Authorization"]);

            if (user == null)
            {
                filterContext.HttpContext.Response.AppendHeader("WWW-Authenticate", "Basic realm=\"HmiApplication\"");
                filterContext.Result = new HttpStatusCodeResult(401, "Sign-in required");
                return;
            }

            if (_privilege != null && !user.Privileges.Contains(_privilege))
            {
                filterContext.Result = new HttpStatusCodeResult(403, "The privilege " + _privilege + " is required");
                return;
            }

            filterContext.HttpContext.User = new GenericPrincipal(new GenericIdentity(user.Name, "Basic"), user.Privileges.ToArray());
        }

        private static AuthorizedUser FindUser(string authorization)
        {
            if (authorization == null || !authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            string credentials;
            try
            {
                credentials = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6).Trim()));
            }
            catch (FormatException)
            {
                return null;
            }

            var separator = credentials.IndexOf(':');
            return separator < 0 ? null : StubData.FindUser(credentials.Substring(0, separator), credentials.Substring(separator + 1));
        }
    }
}
