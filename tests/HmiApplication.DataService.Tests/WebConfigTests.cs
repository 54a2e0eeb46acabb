namespace HmiApplication.DataService.Tests
{
    using Xunit;
    using static ServiceFixture;

    /// <summary>
    /// api/web-config: the platform's log settings and the configuration table.
    /// </summary>
    [Collection("Service")]
    public class WebConfigTests
    {
        [Fact]
        public void LogConfigThatIsSetIsReadBack()
        {
            Json("POST", "api/web-config/set-log-config", "{\"Level\":\"Debug\",\"LogPath\":\"/var/log/hmi\",\"MaxFileSize\":\"10MB\"}");

            var config = Json("POST", "api/web-config/get-log-config")["Config"];

            Assert.Equal("Debug", (string)config["Level"]);
            Assert.Equal("/var/log/hmi", (string)config["LogPath"]);
            Assert.Equal("10MB", (string)config["MaxFileSize"]);
            Assert.Equal("", (string)Json("POST", "api/web-config/set-log-config", ""));
        }
    }
}
