/*
 * Checks sign-on redirects for the PME and EBO applications. A test that needs one saves an
 * Integration HttpRoot setting through the web-config API, then requests the application's auth
 * path. It removes the setting in a finally block, so later tests in the shared service see no
 * root. SignOn turns each answer into one string: the redirect target or the body text.
 */
namespace HmiApplication.DataService.Tests
{
    using System.Net;
    using Xunit;
    using static ServiceFixture;

    /// <summary>
    /// pme/auth and ebo/auth: single sign-on through the token servers of the platform stand-in.
    /// </summary>
    [Collection("Service")]
    public class SignOnTests
    {
        private static string RootSetting(string application)
        {
            // The same JSON serves both save-config-value and remove-config-value.
            return "{\"ItemType\":\"Integration\",\"ItemIdentifier\":\"" + application + "\",\"ItemKey\":\"HttpRoot\",\"Value\":\"http://127.0.0.1:23201/\"}";
        }

        private static string SignOn(string application, string user)
        {
            // The path is the lowercased application name, so "PME" requests pme/auth. returnUrl
            // carries an encoded /hmi.
            var response = Send("GET", application.ToLowerInvariant() + "/auth?returnUrl=%2Fhmi", null, user);
            // The fixture's client does not follow redirects, so a 302 is seen here. Its Location
            // is compared against the token URL.
            return response.StatusCode == HttpStatusCode.Redirect ? response.Headers.Location.ToString() : response.Content.ReadAsStringAsync().Result;
        }

        [Theory]
        [InlineData("PME", "http://127.0.0.1:23201/SystemDataService/Security/LogOnWithSingleUseToken?token=")]
        [InlineData("EBO", "http://127.0.0.1:23201/SingleUseToken/UseToken?token=")]
        public void SignOnRedirectsWithTheServersToken(string application, string useTokenUrl)
        {
            Json("POST", "api/web-config/save-config-value", RootSetting(application));
            try
            {
                // Each application redirects to its own use-token path, ending in token= followed
                // by the issued token.
                Assert.StartsWith(useTokenUrl, SignOn(application, Operator));
            }
            finally
            {
                Json("POST", "api/web-config/remove-config-value", RootSetting(application));
            }
        }

        [Fact]
        public void SignOnIsDeniedWithoutRootOrPasswordOrWhenTheServerRefuses()
        {
            // With no HttpRoot saved, both applications answer the denial text instead of
            // redirecting.
            Assert.Equal("Permission Denied", SignOn("PME", Operator));
            Assert.Equal("Permission Denied", SignOn("EBO", Operator));

            Json("POST", "api/web-config/save-config-value", RootSetting("PME"));
            try
            {
                // These users are denied even with a root saved. "kiosk:" sends an empty password.
                Assert.Equal("Permission Denied", SignOn("PME", "local:local-pass"));
                Assert.Equal("Permission Denied", SignOn("PME", "kiosk:"));
            }
            finally
            {
                Json("POST", "api/web-config/remove-config-value", RootSetting("PME"));
            }
        }
    }
}
