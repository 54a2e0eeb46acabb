/*
 * Exercises the web-config endpoints on the shared running service: the log settings, the keyed
 * configuration table and an app-setting lookup. Table entries are addressed by ItemType,
 * ItemIdentifier and ItemKey, with an optional OwnerIdentityId that keeps a separate entry per
 * owner. Each test uses its own ItemType so that entries left by other tests do not disturb its
 * counts. Values sorts the returned entries' values for order-independent comparison.
 */
namespace HmiApplication.DataService.Tests
{
    using System.Linq;
    using Newtonsoft.Json.Linq;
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
            // All three settings are sent and read back as strings, for example MaxFileSize as
            // 10MB.
            Json("POST", "api/web-config/set-log-config", "{\"Level\":\"Debug\",\"LogPath\":\"/var/log/hmi\",\"MaxFileSize\":\"10MB\"}");

            var config = Json("POST", "api/web-config/get-log-config")["Config"];

            Assert.Equal("Debug", (string)config["Level"]);
            Assert.Equal("/var/log/hmi", (string)config["LogPath"]);
            Assert.Equal("10MB", (string)config["MaxFileSize"]);
            // An empty body is still accepted and answers an empty string.
            Assert.Equal("", (string)Json("POST", "api/web-config/set-log-config", ""));
        }

        private static string[] Values(JToken entries)
        {
            // Sorting makes the comparison independent of the order the table returns entries in.
            return entries.Select(entry => (string)entry["Value"]).OrderBy(value => value).ToArray();
        }

        [Fact]
        public void SavedConfigValueIsReadBackGloballyAndForItsOwner()
        {
            // A successful save answers the literal text "No exceptions encountered".
            Assert.Equal("No exceptions encountered", (string)Json("POST", "api/web-config/save-config-value", "{\"ItemType\":\"Theme\",\"ItemIdentifier\":\"Display\",\"ItemKey\":\"Color\",\"Value\":\"dark\"}"));
            // Same type, identifier and key but owner viewer. This makes a second entry and leaves
            // "dark" unchanged.
            Json("POST", "api/web-config/save-config-value", "{\"OwnerIdentityId\":\"viewer\",\"ItemType\":\"Theme\",\"ItemIdentifier\":\"Display\",\"ItemKey\":\"Color\",\"Value\":\"light\"}");

            // A read without an owner gets the global entry, and one with owner viewer gets
            // viewer's own.
            Assert.Equal("dark", (string)Json("POST", "api/web-config/config-value", "{\"ItemType\":\"Theme\",\"ItemIdentifier\":\"Display\",\"ItemKey\":\"Color\"}")["Value"]);
            Assert.Equal("light", (string)Json("POST", "api/web-config/config-value", "{\"OwnerIdentityId\":\"viewer\",\"ItemType\":\"Theme\",\"ItemIdentifier\":\"Display\",\"ItemKey\":\"Color\"}")["Value"]);
        }

        [Fact]
        public void SavedConfigValuesAreReadByTypeByIdentifierAndForAnOwner()
        {
            Json("POST", "api/web-config/save-config-values", "{\"Entries\":[{\"ItemType\":\"Grid\",\"ItemIdentifier\":\"Alarms\",\"ItemKey\":\"Rows\",\"Value\":\"20\"},"
                + "{\"ItemType\":\"Grid\",\"ItemIdentifier\":\"Events\",\"ItemKey\":\"Rows\",\"Value\":\"50\"},"
                + "{\"OwnerIdentityId\":\"viewer\",\"ItemType\":\"Grid\",\"ItemIdentifier\":\"Alarms\",\"ItemKey\":\"Rows\",\"Value\":\"10\"}]}");

            // Filtering by type alone returns only entries without an owner: 20 and 50, but not
            // viewer's 10.
            Assert.Equal(new[] { "20", "50" }, Values(Json("POST", "api/web-config/config-values", "{\"ItemType\":\"Grid\"}")));
            // Adding the identifier narrows the result to the Events entry.
            Assert.Equal(new[] { "50" }, Values(Json("POST", "api/web-config/config-values", "{\"ItemType\":\"Grid\",\"ItemIdentifier\":\"Events\"}")));
            // With an owner, only that owner's entries of the type come back.
            Assert.Equal(new[] { "10" }, Values(Json("POST", "api/web-config/config-values", "{\"OwnerIdentityId\":\"viewer\",\"ItemType\":\"Grid\"}")));
        }

        [Fact]
        public void RemovedConfigValuesAreGone()
        {
            Json("POST", "api/web-config/save-config-values", "{\"Entries\":[{\"ItemType\":\"Trend\",\"ItemIdentifier\":\"Pen\",\"ItemKey\":\"Width\",\"Value\":\"2\"},"
                + "{\"ItemType\":\"Trend\",\"ItemIdentifier\":\"Pen\",\"ItemKey\":\"Style\",\"Value\":\"dash\"},"
                + "{\"ItemType\":\"Trend\",\"ItemIdentifier\":\"Axis\",\"ItemKey\":\"Scale\",\"Value\":\"log\"}]}");

            // Removing by full key deletes only Width and leaves Style and Scale.
            Assert.Equal("No exceptions encountered", (string)Json("POST", "api/web-config/remove-config-value", "{\"ItemType\":\"Trend\",\"ItemIdentifier\":\"Pen\",\"ItemKey\":\"Width\"}"));
            Assert.Equal(new[] { "dash", "log" }, Values(Json("POST", "api/web-config/config-values", "{\"ItemType\":\"Trend\"}")));
            // Removing by type and identifier deletes every Pen entry left, here Style.
            Assert.Equal("No exceptions encountered", (string)Json("POST", "api/web-config/remove-config-values", "{\"ItemType\":\"Trend\",\"ItemIdentifier\":\"Pen\"}"));
            Assert.Equal(new[] { "log" }, Values(Json("POST", "api/web-config/config-values", "{\"ItemType\":\"Trend\"}")));
            // Removing by type alone clears the remaining Axis entry, so the next read is an empty
            // array.
            Json("POST", "api/web-config/remove-config-values", "{\"ItemType\":\"Trend\"}");
            Assert.Empty(Json("POST", "api/web-config/config-values", "{\"ItemType\":\"Trend\"}"));
        }

        [Fact]
        public void WebConfigAppKeyValueAnswersTheAppSetting()
        {
            // The key is looked up among the service's app settings, and the answer is its stored
            // value.
            Assert.Equal("127.0.0.1:23200", (string)Json("POST", "api/web-config/webconfig-appkey-value", "{\"ItemKey\":\"GarnovexWebService\"}")["Value"]);
            // Without an ItemKey the answer still succeeds, with Value as JSON null.
            Assert.Equal(JTokenType.Null, Json("POST", "api/web-config/webconfig-appkey-value", "{}")["Value"].Type);
        }
    }
}
