/*
 * Tests the TGML endpoints of the shared running service. Most tests post raw TGML markup and
 * check the JSON object built from it. These objects are keyed binds, links, alarm filters and
 * exposes, with keys assembled from Component name, InstanceId and GroupBy. Other tests read
 * project documents, the document tree and the cached, substituted content. One test writes the
 * offline page file under the repository root.
 */
namespace HmiApplication.DataService.Tests
{
    using System;
    using System.IO;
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
            // Link A appears twice, once nested in a Group. The answer is an object keyed by name,
            // so A becomes a single property.
            var links = Json("POST", "api/tgml/document-getTgmlLinks", "<Tgml><Link Name=\"A\"/><Group><Link Name=\"B\"/><Link Name=\"A\"/></Group></Tgml>");

            // Sorting the property names makes the check independent of object order.
            Assert.Equal(new[] { "A", "B" }, ((JObject)links).Properties().Select(link => link.Name).OrderBy(name => name));
        }

        [Fact]
        public void TgmlBindsAreKeyedByComponentAndBindWithTheIndexOnARepeat()
        {
            // Keys take the form Component.Bind. The second Run in P1 becomes P1.Run1 with value
            // Run, while the first keeps P1.Run as its value. A Bind outside any Component uses
            // just its name.
            var binds = Json("POST", "api/tgml/document-getTgmlBinds", "<Tgml><Component Name=\"P1\"><Bind Name=\"Run\"/><Bind Name=\"Run\"/></Component><Bind Name=\"Status\"/></Tgml>");

            Assert.Equal(JToken.Parse("{\"P1.Run\":\"P1.Run\",\"P1.Run1\":\"Run\",\"Status\":\"Status\"}"), binds, JToken.EqualityComparer);
        }

        [Fact]
        public void AlarmFiltersAreKeyedByGroupByComponentInstanceAndGroup()
        {
            // Keys take the form Component:Bind.InstanceId.GroupBy. Dots in the name become
            // underscores (Pump.A gives Pump_A), and a missing InstanceId becomes a space
            // (B:Speed. .Zone). A Bind outside any Component leaves all three parts empty
            // (:Status..).
            var filters = Json("POST", "api/tgml/document-CreateFiltersArray", "<Tgml><Component Name=\"Pump.A\" GroupBy=\"Area\" InstanceId=\"7\"><Bind Name=\"Run\"/></Component>"
                + "<Component Name=\"B\" GroupBy=\"Zone\"><Bind Name=\"Speed\"/></Component><Bind Name=\"Status\"/></Tgml>");

            // Ordinal ordering puts ':' before the letters, so ":Status.." sorts first.
            Assert.Equal(new[] { ":Status..", "B:Speed. .Zone", "Pump_A:Run.7.Area" }, ((JObject)filters).Properties().Select(filter => filter.Name).OrderBy(name => name, StringComparer.Ordinal));
        }

        [Fact]
        public void ANestedComponentNamesItsBindsWhileItsGroupByAncestorNamesTheirAlarmFilters()
        {
            // Inner has no GroupBy. So the bind key uses the nearest Component (Inner.Flow), while
            // the filter key takes name, instance and group from Outer, the ancestor that carries
            // GroupBy.
            const string Tgml = "<Tgml><Component Name=\"Outer\" GroupBy=\"Area\" InstanceId=\"1\"><Component Name=\"Inner\"><Bind Name=\"Flow\"/></Component></Component></Tgml>";

            Assert.Equal("Inner.Flow", (string)Json("POST", "api/tgml/document-getTgmlBinds", Tgml)["Inner.Flow"]);
            Assert.Equal("Outer:Flow.1.Area", (string)Json("POST", "api/tgml/document-CreateFiltersArray", Tgml)["Outer:Flow.1.Area"]);
        }

        [Fact]
        public void InstanceIdIsTheFirstComponentsOrASpace()
        {
            // Only the first Component counts. Here it gives 9. In the next call it gives a space,
            // because the first Component lacks an InstanceId even though the second has 2.
            Assert.Equal("9", (string)Json("POST", "api/tgml/document-getInstanceID", "<Tgml><Component Name=\"A\" InstanceId=\"9\"/><Component Name=\"B\" InstanceId=\"2\"/></Tgml>"));
            Assert.Equal(" ", (string)Json("POST", "api/tgml/document-getInstanceID", "<Tgml><Component Name=\"A\"/><Component Name=\"B\" InstanceId=\"2\"/></Tgml>"));
        }

        [Fact]
        public void ChildTgmlBindsHoldThePercentComponentsAndTheBinds()
        {
            // Only Components whose name starts with % are listed. Both Binds are listed, the
            // repeat under Plain keyed Run1, each with value Run.
            var binds = Json("POST", "api/tgml/document-GetChildTGMLBinds", "<Tgml><Component Name=\"%Pump\"><Bind Name=\"Run\"/></Component><Component Name=\"Plain\"><Bind Name=\"Run\"/></Component></Tgml>");

            Assert.Equal(JToken.Parse("{\"%Pump\":\"%Pump\",\"Run\":\"Run\",\"Run1\":\"Run\"}"), binds, JToken.EqualityComparer);
        }

        [Fact]
        public void ParentTgmlExposesAreKeyedByComponentInstanceAndName()
        {
            // Only Expose names beginning with % are kept. Each splits at = into key suffix and
            // value under Component.InstanceId, including the one nested in a Group, so Plain=x is
            // dropped.
            var exposes = Exposes("<Tgml><Component Name=\"P1\" InstanceId=\"5\"><Expose Name=\"%Zone=North\"/><Group><Expose Name=\"%Area=South\"/></Group><Expose Name=\"Plain=x\"/></Component></Tgml>");

            Assert.Equal(JToken.Parse("{\"P1.5.%Zone\":\"North\",\"P1.5.%Area\":\"South\"}"), exposes, JToken.EqualityComparer);
            // Without an InstanceId the middle part of the key is a space.
            Assert.Equal("North", (string)Exposes("<Tgml><Component Name=\"P1\"><Expose Name=\"%Zone=North\"/></Component></Tgml>")["P1. .%Zone"]);
        }

        [Fact]
        public void ParentTgmlExposesOfConcurrentRequestsHoldOnlyTheirOwn()
        {
            // Sixteen requests run at once, each with 1000 Components named for its own index. A
            // key with another request's prefix would mean entries crossed between requests.
            var answers = Enumerable.Range(0, 16).AsParallel().WithDegreeOfParallelism(16).Select(n =>
            {
                var names = ((JObject)Exposes("<Tgml>" + string.Concat(Enumerable.Range(0, 1000).Select(i => "<Component Name=\"C" + n + "\" InstanceId=\"" + i + "\"><Expose Name=\"%Z=V\"/></Component>")) + "</Tgml>"))
                    .Properties().Select(expose => expose.Name).ToArray();
                // Each answer counts keys without its own prefix against the total, so an isolated
                // request gives "0 foreign of 1000".
                return names.Count(name => !name.StartsWith("C" + n + ".")) + " foreign of " + names.Length;
            }).ToArray();

            Assert.All(answers, answer => Assert.Equal("0 foreign of 1000", answer));
        }

        [Fact]
        public void ParentTgmlExposesOnAGroupUnderTgmlHaveNoComponent()
        {
            // With no enclosing Component, both the component and instance parts become spaces.
            Assert.Equal("North", (string)Exposes("<Tgml><Group><Expose Name=\"%Zone=North\"/></Group></Tgml>")[" . .%Zone"]);
        }

        [Fact]
        public void ParentTgmlExposesFallBackToTheComponentsWithTheDeviceNameForAnEmptyName()
        {
            // Neither Component has an Expose. The empty name gives key ".5. " with the device
            // name Dev as value, and X gives "X. . " with X as value.
            var exposes = Exposes("<Tgml><Component Name=\"\" InstanceId=\"5\"/><Component Name=\"X\"/></Tgml>");

            Assert.Equal(JToken.Parse("{\".5. \":\"Dev\",\"X. . \":\"X\"}"), exposes, JToken.EqualityComparer);
        }

        [Fact]
        public void SecondaryHostAddressWritesTheOfflinePage()
        {
            var page = (string)Json("POST", "api/tgml/saveSecondaryHostAddress", "{\"SecondaryIP\":\"http://127.0.0.1:8081/\",\"PopUpMsg\":\"Switch to\"}");

            Assert.Contains("confirm('Switch to http://127.0.0.1:8081/')) window.open('http://127.0.0.1:8081/')", page);
            // The answer must equal the file written to run/WebHmi/OfflinePage.html under the
            // repository root.
            Assert.Equal(page, File.ReadAllText(Path.Combine(Root, "run", "WebHmi", "OfflinePage.html")));
        }

        [Fact]
        public void DocumentListHoldsTheProjectsDocuments()
        {
            // The project travels in the query string; the POST has no body.
            var list = Json("POST", "api/tgml/document-list?projectName=Plant");

            var document = list["Documents"].Single(item => (string)item["DisplayName"] == "PumpStation");
            Assert.Equal("Plant", (string)document["Project"]);
            // Relative paths use backslash separators.
            Assert.Equal("Area1\\Pumps\\PumpStation.tgml", (string)document["RelativePath"]);
            Assert.Equal(4, list["Documents"].Count());
        }

        [Fact]
        public void FilteredDocumentListKeepsTheDevicesDocuments()
        {
            var list = Json("POST", "api/tgml/filtered-document-list", "{\"Project\":\"Plant\",\"DeviceName\":\"p101\"}");

            // The lowercase device name p101 still selects Pump_P101, and only that document.
            Assert.Equal(new[] { "Pump_P101" }, list["Documents"].Select(item => (string)item["DisplayName"]));
            // Without a DeviceName the answer is an empty string rather than an empty list.
            Assert.Equal("", (string)Json("POST", "api/tgml/filtered-document-list", "{\"Project\":\"Plant\"}"));
        }

        [Fact]
        public void DocumentContentComesFromTheParentProjectWhenTheProjectLacksIt()
        {
            // The symbol is read through ParentProject Site when Plant does not hold it.
            var content = Json("POST", "api/tgml/document-content", "{\"Project\":\"Plant\",\"RelativePath\":\"Common\\\\Symbols\\\\PumpSymbol.tgml\",\"ParentProject\":\"Site\"}");

            Assert.Contains("<Component Name=\"%Pump\"", (string)content["Contents"]);
            // Without a Project the answer is an empty string.
            Assert.Equal("", (string)Json("POST", "api/tgml/document-content", "{\"RelativePath\":\"Overview.tgml\"}"));
        }

        [Fact]
        public void DocumentContentCacheAnswersTheContent()
        {
            var content = Json("GET", "api/tgml/document-content-cache?projectName=Plant&relativePath=Overview.tgml&parentProject=Site");

            Assert.Contains("<Bind Name=\"Plant.Status\" />", (string)content["Contents"]);
        }

        [Fact]
        public void ProjectNameReportsThePlatformsProjects()
        {
            var connections = Json("GET", "api/tgml/project-name");

            Assert.Equal(new[] { "Plant", "Site" }, connections["Projects"].Select(project => (string)project));
        }

        [Fact]
        public void DocumentTreeParentsFoldersAndDocumentsAtTwoLevels()
        {
            // Each tree item carries an ItemId, a ParentId and a RelativePath; folder paths end in
            // a backslash.
            var tree = Json("GET", "api/tgml/document-gettgml?parentProject=Plant")["tgmlList"];
            JToken Item(string relativePath) => tree.Single(item => (string)item["RelativePath"] == relativePath);

            var area = Item("Area1\\");
            var pumps = Item("Area1\\Pumps\\");
            // FolderType 1 marks a folder and 0 a document. A top-level item has a null ParentId.
            Assert.Equal(1, (int)area["FolderType"]);
            Assert.Equal(JTokenType.Null, area["ParentId"].Type);
            // Folder ids carry the folder_ prefix, and a child's ParentId equals its folder's
            // ItemId.
            Assert.StartsWith("folder_", (string)pumps["ItemId"]);
            Assert.Equal((string)area["ItemId"], (string)pumps["ParentId"]);
            Assert.Equal(0, (int)Item("Area1\\Pumps\\PumpStation.tgml")["FolderType"]);
            Assert.Equal((string)pumps["ItemId"], (string)Item("Area1\\Pumps\\PumpStation.tgml")["ParentId"]);
            Assert.Equal(JTokenType.Null, Item("Overview.tgml")["ParentId"].Type);
        }

        [Fact]
        public void DocumentContentListCacheReplacesExposesAndComponentNamesAndParsesTheResult()
        {
            // %5C encodes the backslash and %3D the equals sign, so customExpose arrives as
            // Zone=South.
            var list = Json("GET", "api/tgml/document-content-list-cache?projectName=Plant&relativePath=Area1%5CPumps%5CPumpStation.tgml"
                + "&customExpose=Zone%3DSouth&componentName=P777&parentProject=Site");

            var content = (string)list["TgmlContent"];
            Assert.Contains("<Text Content=\"Zone South\" />", content);
            // componentName P777 replaces the %Motor component name, including the Use reference,
            // so no %Motor is left.
            Assert.Contains("<Component Name=\"P777\" Id=\"c2\">", content);
            Assert.Contains("<Use Name=\"P777\" SourceContent=\"#c1\" />", content);
            Assert.DoesNotContain("%Motor", content);
            // Binds, alarm filters and links are parsed from the replaced content, so their keys
            // carry P777.
            Assert.Equal("P777.Speed", (string)list["TgmlBind"]["P777.Speed"]);
            Assert.Equal("P777:Run.3.Area", (string)list["TgmlAlarm"]["P777:Run.3.Area"]);
            Assert.NotNull(list["TgmlLink"]["Area1\\Pumps\\Pump_P101"]);
            // A trailing comma (%2C) after the expose still gives the same text.
            Assert.Contains("<Text Content=\"Zone South\" />", (string)Json("GET", "api/tgml/document-content-list-cache?projectName=Plant&relativePath=Area1%5CPumps%5CPumpStation.tgml"
                + "&customExpose=Zone%3DSouth%2C&parentProject=Site")["TgmlContent"]);
        }

        private static JToken Exposes(string tgml)
        {
            // Building the body as a JObject escapes the markup into a JSON string. Every call
            // passes device name Dev.
            return Json("POST", "api/tgml/document-getParentTgmlExposes", new JObject { ["TgmlContent"] = tgml, ["DeviceName"] = "Dev" }.ToString());
        }
    }
}
