/*
 * Provides single sign-on into EBO: for an authorized user, the user's stored credentials are sent
 * to a configured EBO server to obtain a token, and the browser is redirected to the EBO URL that
 * redeems it. AuthenticateAndRedirect calls GetCredentials, then GetRedirectUrl, and turns each
 * failure into a logged error plus a "Permission Denied" content response.
 */
using System;
using System.Net;
using System.Net.Cache;
using System.Security;
using System.Web;
using System.Web.Mvc;
using Framework.Web.Base;
using Framework.Web.Filters;
using Framework.Web.Types.Authorization;
using Framework.Web.Types.Configuration;
using Framework.Web.Types.Logging;
using Hmi.Web.Authorization;

namespace HmiApplication.DataService.Controllers
{
    /// <summary>
    /// Handle Implementator authorization functionality (EBO to HMI Single Sign On)
    /// </summary>
    [RoutePrefix("ebo")]
    public class EboAuthController : WebControllerBase
    {
        private readonly IWebLogger _webLogger;

        public EboAuthController() : this(new Logger("WebConfigController").Instance)
        {
        }

        public EboAuthController(IWebLogger webLogger) : base("Web Config Controller")
        {
            _webLogger = webLogger;
        }

        [HttpGet]
        [WebAuthorize]
        [Route("auth")]
        public ActionResult AuthenticateAndRedirect(string returnUrl)
        {
            string userName;
            SecureString password;
            try
            {
                // Throws if the lookup fails; an invalid or unknown user instead yields a null
                // password, which the check below catches.
                GetCredentials(out userName, out password);
            }
            catch (Exception e)
            {
                _webLogger.LogError("Authentication", "Failed to get the EBO credentials for user " + User.Identity.Name + ".", e);
                return Content("Permission Denied");
            }

            // Failures return ordinary content with this text rather than an HTTP error status.
            if (password == null || password.Length == 0)
            {
                _webLogger.LogError("Authentication", "Failed to get the EBO credentials for user " + User.Identity.Name + ".");
                return Content("Permission Denied");
            }

            var redirectUrl = GetRedirectUrl(userName, password, returnUrl);
            //dispose of the pasword now
            password.Dispose();
            if (redirectUrl == null)
            {
                _webLogger.LogError("Authentication", "Failed to get token from EBO server for user " + User.Identity.Name + ".");
                return Content("Permission Denied");
            }

            return Redirect(redirectUrl);
        }

        private void GetCredentials(out string userName, out SecureString password)
        {
            var hmiProvider = new WebAuthorizationProvider();
            var hmiUser = hmiProvider.GetWebUser(AuthorizationSupport.IdentityId(User));

            if (hmiUser == null || !hmiUser.IsValidUser)
            {
                userName = null;
                password = null;
                return;
            }

            userName = hmiUser.AuthorizedUser.FullyQualifiedName;
            password = WebAuthorizationProvider.GetCredentials(AuthorizationSupport.IdentityId(hmiUser.AuthorizedUser));
        }

        private string GetRedirectUrl(string userName, SecureString password, string returnUrl)
        {
            const string integrationApplicationKey = "EBO";
            // Trailing slashes are trimmed because the default endpoint paths begin with '/', so a
            // root entered as "server/" does not yield a doubled slash; an unset root stays empty
            // and is rejected below.
            var httpRoot = ConfigurationSupport.GetConfigurationValue(ConfigurationSupport.ConfigurationProvider, "Integration", integrationApplicationKey, "HttpRoot", "").TrimEnd('/');
            var getSingleTokenUrl = ConfigurationSupport.GetConfigurationValue(ConfigurationSupport.ConfigurationProvider, "Integration", integrationApplicationKey, "GetSingleTokenUrl", "/SingleUseToken/CreateToken?redirectLocation=");
            var useSingleTokenUrl = ConfigurationSupport.GetConfigurationValue(ConfigurationSupport.ConfigurationProvider, "Integration", integrationApplicationKey, "UseSingleTokenUrl", "/SingleUseToken/UseToken?token=");

            if (httpRoot == "")
            {
                _webLogger.LogError("Authentication", "The Integration-EBO-HttpRoot value is not set in the configuration table. This must be set up for Single Sign On to work.");
                return null;
            }

            var url = httpRoot + getSingleTokenUrl;

            try
            {
                using (var client = new WebClient())
                {
                    // NoCacheNoStore forces each call to reach the EBO server and keeps the token
                    // response out of any cache.
                    client.CachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore);
                    client.Credentials = new NetworkCredential(userName, password);
                    // The return URL is URL-encoded and appended to the token endpoint, then
                    // POSTed with an empty body under the user's network credentials.
                    var response = client.UploadString(url + HttpUtility.UrlEncode(returnUrl), "POST", "");
                    // Format "D" accepts only the hyphenated 8-4-4-4-12 form, so any other body,
                    // such as an error page, is treated as EBO not running properly.
                    if (!Guid.TryParseExact(response, "D", out var token))
                    {
                        _webLogger.LogWarning("Authentication", "The response from EBO was not a GUID. Check that EBO is running properly at " + url + ".");
                        return null;
                    }

                    if (token.Equals(Guid.Empty))
                    {
                        _webLogger.LogWarning("Authentication", "The given credentials for user '" + userName + "' do not correspond to a EBO user.");
                        return null;
                    }

                    // The redirect is the root, then the use-token path, then the token in the
                    // same "D" form.
                    return $"{httpRoot}{useSingleTokenUrl}{token:D}";
                }
            }
            catch (WebException e)
            {
                // WebException covers connection failures and non-success status codes from
                // UploadString; returning null makes the caller answer "Permission Denied".
                _webLogger.LogError("Authentication", "An exception was thrown while trying to connect to " + url + " for user '" + userName + "': " + e.Message + ".", e);
                return null;
            }
        }
    }
}
