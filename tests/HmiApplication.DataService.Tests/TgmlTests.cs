namespace HmiApplication.DataService.Tests
{
    using System.Linq;
    using Newtonsoft.Json.Linq;
    using Xunit;
    using static ServiceFixture;

    /// <summary>
    /// api/tgml: the TGML documents of the platform stand-in and their parsing.
    /// </summary>
    [Collection("Service")]
    public class TgmlTests
    {
        [Fact]
        public void TgmlLinksAreListedOnce()
        {
            var links = Json("POST", "api/tgml/document-getTgmlLinks", "<Tgml><Link Name=\"A\"/><Group><Link Name=\"B\"/><Link Name=\"A\"/></Group></Tgml>");

            Assert.Equal(new[] { "A", "B" }, ((JObject)links).Properties().Select(link => link.Name).OrderBy(name => name));
        }
    }
}
