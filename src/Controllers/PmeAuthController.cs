using System;
using System.Collections.Specialized;
using System.Net;
using System.Security;
using System.Security.Principal;
using System.Text;
using System.Web.Mvc;
using Framework.Web.Base;
using Framework.Web.Filters;
using Framework.Web.Types.Authorization;
using Framework.Web.Types.Configuration;
using Framework.Web.Types.Logging;
using Framework.Web.Types.Security;
using Hmi.Web.Authorization;

namespace HmiApplication.DataService.Controllers
{
    /// <summary>
    /// The PmeAuthController provides the ability to validate a user account in PME,
    /// and then redirect to the PME's redirect URL functionality to allow
    /// for single sign on.
    /// </summary>
    /// <remarks>
    /// This functionality depends on the Integration PME values in the configuration table.
    /// The PME server must set up a corresponding user account for the user, with the same password.
    /// </remarks>
    [RoutePrefix("pme")]
    public class PmeAuthController : WebControllerBase
    {
        private readonly IWebLogger _webLogger;

        public PmeAuthController(): this(new Logger("WebConfigController").Instance)
        {
        }

        public PmeAuthController(IWebLogger webLogger) : base("Web Config Controller")
        {
            _webLogger = webLogger;
        }

        // ReSharper disable once UnusedMember.Global
        [HttpGet]
        [WebAuthorize]
        [Route("auth")]
        public ActionResult AuthenticateAndRedirect(String returnUrl)
        {
            string userName;
            SecureString password;
            
            try
            {
                // Try to get the credentials for the user making the request. We get these from the same database as HMI uses,
                // and they are usually the same as the user's domain login credentials, unless PI is being used for security.
                GetCredentials(out userName, out password);
            }
            catch (Exception ex)
            {
                // Failures come back as plain "Permission Denied" content, not as an HTTP error
                // status.
                _webLogger.LogError("Authentication", "Failed to get the PME credentials for user " + User.Identity.Name + ".", ex);
                return Content("Permission Denied");
            }

            // GetCredentials returns a null password for an unknown or invalid user, so such users
            // and users with an empty stored password both end up here.
            if (password == null || password.Length == 0)
            {
                _webLogger.LogError("Authentication", "Failed to get the PME credentials for user " + User.Identity.Name + ".");
                return Content("Permission Denied");
            }

            // The password is disposed only on this path, after the token request has used it.
            var redirectUrl = GetRedirectUrl(userName, password, returnUrl);
            password.Dispose();

            // Null covers a missing HttpRoot, a non-GUID reply, an empty GUID and a connection
            // failure.
            if (redirectUrl == null)
            {
                _webLogger.LogError("Authentication", "Failed to get token from PME server for user " + User.Identity.Name + ".");
                return Content("Permission Denied");
            }

            return Redirect(redirectUrl);
        }

        /// <summary>
        /// Both out values are null when the user is not a valid web user.
        /// </summary>
        private void GetCredentials(out string userName, out SecureString password)
        {
            var authorizationResult = new WebAuthorizationProvider().GetWebUser(AuthorizationSupport.IdentityId(User));

            if (authorizationResult == null || !authorizationResult.IsValidUser)
            {
                userName = null;
                password = null;
                return;
            }

            userName = authorizationResult.AuthorizedUser.FullyQualifiedName;
            password = WebAuthorizationProvider.GetCredentials(AuthorizationSupport.IdentityId(authorizationResult.AuthorizedUser));
        }

        /// <summary>
        /// Returns null on every handled failure. Only WebException is caught, so other exceptions
        /// propagate to the action.
        /// </summary>
        private String GetRedirectUrl(String userName, SecureString password, String returnUrl)
        {
            // Then use that to get the redirect URL.
            String baseUrl = ConfigurationSupport.GetConfigurationValue(ConfigurationSupport.ConfigurationProvider, "Integration", "PME", "HttpRoot", "").TrimEnd('/');
            String getTokenPath = ConfigurationSupport.GetConfigurationValue(ConfigurationSupport.ConfigurationProvider, "Integration", "PME", "GetSingleTokenUrl", "/SystemDataService/Security/GetSingleUseToken");
            // The default path ends in "token=", so the formatted GUID is appended directly as the
            // query value.
            String useTokenPath = ConfigurationSupport.GetConfigurationValue(ConfigurationSupport.ConfigurationProvider, "Integration", "PME", "UseSingleTokenUrl", "/SystemDataService/Security/LogOnWithSingleUseToken?token=");

            // HttpRoot is trimmed of trailing '/' so that "root/" plus "/SystemDataService..."
            // gives no double slash. A value made only of slashes also ends up empty here.
            if (baseUrl == "")
            {
                _webLogger.LogError("Authentication", "The Integration-PME-HttpRoot value is not set in the configuration table. This must be set up for Single Sign On to work.");
                return null;
            }

            string postUrl = baseUrl + getTokenPath;

            try
            {
                using (WebClient client = new WebClient())
                {
                    var requestParams = new NameValueCollection()
                    {
                        { "userName", userName },
                        { "password", SecuritySupport.SecureStringToString(password) },
                        { "redirectLocation", returnUrl }
                    };

                    // UploadValues posts the fields as a form-encoded POST body.
                    var responseBytes = client.UploadValues(postUrl, requestParams);

                    // The response should be a GUID token.
                    String tokenString = Encoding.Default.GetString(responseBytes);
                    Guid token;

                    // The "D" format needs exactly 36 characters (32 hex digits and 4 hyphens).
                    // Surrounding whitespace, quotes or braces make the parse fail.
                    if (!Guid.TryParseExact(tokenString, "D", out token))
                    {
                        _webLogger.LogWarning("Authentication", "The response from PME was not a GUID. Check that PME is running properly at " + postUrl + ".");
                        return null;
                    }

                    // An empty GUID is PME's answer when the credentials match no PME user.
                    if (token.Equals(Guid.Empty))
                    {
                        _webLogger.LogWarning("Authentication", "The given credentials for user '" + userName + "' do not correspond to a PME user.");
                        return null;
                    }

                    // For example, HttpRoot "root/" gives
                    // "root/SystemDataService/Security/LogOnWithSingleUseToken?token=" followed by
                    // the hyphenated GUID.
                    return String.Format("{0}{1}{2:D}", baseUrl, useTokenPath, token);
                }
            }
            catch (WebException ex)
            {
                _webLogger.LogError("Authentication", "An exception was thrown while trying to connect to " + postUrl + " for user '" + userName + "': " + ex.Message + ".", ex);
                return null;
            }
        }
    }
}
