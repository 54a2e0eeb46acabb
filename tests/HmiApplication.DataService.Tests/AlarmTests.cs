namespace HmiApplication.DataService.Tests
{
    using System.Linq;
    using Newtonsoft.Json.Linq;
    using Xunit;
    using static ServiceFixture;

    /// <summary>
    /// api/alarm and api/event: the alarm and event stand-ins' data (stubs/data/alarms.json, events.json).
    /// </summary>
    [Collection("Service")]
    public class AlarmTests
    {
        /// <summary>
        /// Alarms are identified by Id and alarm definitions by AlarmDefinitionId, so one helper
        /// reads the ids of either list.
        /// </summary>
        private static string[] Ids(JToken items)
        {
            return items.Select(item => (string)item["Id"] ?? (string)item["AlarmDefinitionId"]).ToArray();
        }

        /// <summary>
        /// The answer is one string of "key=count&amp;" pairs, each pair ending in '&amp;', so an
        /// answer with no pairs is empty.
        /// </summary>
        private static string Count(params string[] tags)
        {
            return (string)Json("POST", "api/alarm/alarm-count", new JObject { ["AlarmFilters"] = new JArray(tags) }.ToString());
        }

        [Fact]
        public void AlarmDisplaysAreTheAlarmsThatTheFilterKeeps()
        {
            Assert.Equal(new[] { "A8", "A3" }, Ids(Json("POST", "api/alarm/alarm-displays", "{\"PriorityFilter\":[\"high\"],\"ActiveStatus\":1}")));
        }

        [Fact]
        public void AlarmCountAnswersTheCountOfTheTag()
        {
            // The answer key is the alias and the count key joined by '_' instead of the first
            // ':'. For example, "Plant_A:~ALM:TotalAlarms" answers as "Plant_A_~ALM:TotalAlarms".
            Assert.Equal("Plant_A_~ALM:TotalAlarms=1&", Count("Plant_A:~ALM:TotalAlarms.y.Priority=Med&Type=Trip"));
        }

        [Fact]
        public void AlarmCountMatchesAliasesWithDotsAsUnderscoresIgnoringCaseAndNoAliasCountsAllSources()
        {
            // Aliases keep the case they were sent in. An empty alias (":~ALM:...") gives a key
            // with no prefix, and its count, 6 here, covers every source.
            Assert.Equal("plant_a_~ALM:TotalAlarms=3&substation_north_~ALM:TotalAlarms=1&~ALM:TotalAlarms=6&",
                Count("plant_a:~ALM:TotalAlarms.1.All", "substation_north:~ALM:TotalAlarms.1.All", ":~ALM:TotalAlarms.1.All"));
        }

        [Fact]
        public void AlarmCountPriorityKeepsAlarmsFromTheSmallestThresholdUp()
        {
            Assert.Equal("Plant_B_~ALM:TotalAlarms=2&~ALM:TotalAlarms=3&",
                Count("Plant_B:~ALM:TotalAlarms.1.Priority=High&Priority=Med", ":~ALM:TotalAlarms.1.Priority=High"));
        }

        [Fact]
        public void AlarmCountFiltersByIncidentAndDefinition()
        {
            Assert.Equal("Plant_A_~ALM:TotalAlarms=1&Plant_A_~ALM:TotalAlarms=2&",
                Count("Plant_A:~ALM:TotalAlarms.1.IncidentID=INC-2", "Plant_A:~ALM:TotalAlarms.1.AlarmDefinitionId=PUMP"));
        }

        [Fact]
        public void AlarmCountDateRangeKeepsStartTimesBetweenBothEnds()
        {
            Assert.Equal("Plant_A_~ALM:TotalAlarms=1&", Count("Plant_A:~ALM:TotalAlarms.1.DateRange=2026-12-02 12:00 to 2026-12-03 12:00"));
        }

        [Fact]
        public void AlarmCountCountsDefinitionsNotAlarms()
        {
            Assert.Equal("Plant_A_~ALM:ActiveAlarmsCount=2&Plant_A_~ALM:UnAckedAlarmsCount1=1&"
                + "Plant_A_~ALM:ActiveOrUnacknowledgedAlarmsCount=2&Plant_A_~ALM:ActiveAndUnacknowledgedAlarmsCount=1&",
                Count("Plant_A:~ALM:ActiveAlarmsCount.1.All", "Plant_A:~ALM:UnAckedAlarmsCount1.1.All",
                    "Plant_A:~ALM:ActiveOrUnacknowledgedAlarmsCount.1.All", "Plant_A:~ALM:ActiveAndUnacknowledgedAlarmsCount.1.All"));
        }

        [Fact]
        public void AlarmCountWritesOnlyTheKeyThatTheTagNames()
        {
            // An unknown count key and a tag with no ':' add no pair, so only one of the three
            // tags is answered.
            Assert.Equal("~ALM:UnAckedAlarmsCount=3&", Count(":~ALM:UnAckedAlarmsCount.1.All", ":~ALM:NoSuchCount.1.All", "Plant_A.TotalAlarms"));
        }

        [Fact]
        public void AlarmClassificationDataListsThePresentClassifications()
        {
            Assert.Equal(new[] { "Electrical", "Mechanical", "Power Quality", "Process", "Protection" },
                Json("POST", "api/alarm/alarm-classification-data").Select(item => (string)item));
        }

        [Fact]
        public void AlarmsForIncidentDataAnswersOnePage()
        {
            Assert.Equal(new[] { "A3", "A2" }, Ids(Json("POST", "api/alarm/alarms-for-incident-data", "{\"IncidentIds\":[\"INC-1\",\"INC-2\"],\"PageSize\":2,\"PageNumber\":2}")));
        }

        [Fact]
        public void AlarmByIdAttachesItsPlainEvents()
        {
            var alarm = Json("POST", "api/alarm/get-alarm-by-id", "{\"AlarmId\":\"A1\",\"IncludeEvents\":true,\"IncludePQEvents\":false}");

            Assert.Equal("A1", (string)alarm["Id"]);
            Assert.Equal(new[] { "E1" }, Ids(alarm["Events"]));
        }

        [Fact]
        public void AlarmByEventIdAttachesPowerQualityEventsWhenAsked()
        {
            var alarm = Json("POST", "api/alarm/get-alarm-by-event-id", "{\"EventId\":\"E2\",\"IncludeEvents\":true,\"IncludePQEvents\":true}");

            Assert.Equal("A1", (string)alarm["Id"]);
            Assert.Equal(new[] { "E1", "E2" }, Ids(alarm["Events"]));
        }

        [Fact]
        public void AlarmsForAlarmDefinitionDataAnswersOnePage()
        {
            Assert.Equal(new[] { "A2" }, Ids(Json("POST", "api/alarm/get-alarms-for-alarm-definition-data", "{\"AlarmDefinitionId\":\"DEF-PUMP1\",\"PageSize\":1,\"PageNumber\":1}")));
        }

        [Fact]
        public void AlarmPowerQualityClassificationsListThePresentOnes()
        {
            Assert.Equal(new[] { "Sag", "Swell" }, Json("POST", "api/alarm/get-alarm-power-quality-classifications").Select(item => (string)item));
        }

        [Fact]
        public void AlarmDefinitionsAreKeptByTheVisiblePrioritiesNewestFirst()
        {
            Assert.Equal(new[] { "DEF-XFMR", "DEF-BRK2", "DEF-BRK1", "DEF-TANK1", "DEF-PUMP2", "DEF-PUMP1" }, Ids(Json("GET", "api/alarm/get-alarm-defination")));

            const string Setting = "{\"ItemType\":\"Web Application\",\"ItemIdentifier\":\"Alarm Settings\",\"ItemKey\":\"AlarmAnnunciatorVisiblePriorities\",\"Value\":\"high\"}";
            // The setting stays in the service's configuration until it is removed, and the
            // classes of the "Service" collection share that service.
            Json("POST", "api/web-config/save-config-value", Setting);
            try
            {
                Assert.Equal(new[] { "DEF-XFMR", "DEF-BRK2", "DEF-PUMP2" }, Ids(Json("GET", "api/alarm/get-alarm-defination")));
            }
            finally
            {
                // The setting is removed even when the assertion fails, so later alarm definition
                // reads see every priority again.
                Json("POST", "api/web-config/remove-config-value", Setting);
            }
        }

        [Fact]
        public void AlarmDisableAnswersTrue()
        {
            Assert.True((bool)Json("POST", "api/alarm/alarm-disable", "{\"AlarmId\":\"A1\",\"IsDisabled\":true}"));
        }

        [Fact]
        public void AlarmImportAnswersTheImportedIdsAndFalseForKeysThatAreNotGuids()
        {
            // Each key must be a GUID. The answer maps each imported key to its Name.
            var imported = Json("POST", "api/alarm/alarm-import", "{\"6f1c1f4e-2a49-4a4e-9d1c-1c2a0d8e5b11\":{\"Name\":\"Pumps menu\",\"Content\":\"<Menu/>\"}}");

            Assert.Equal("Pumps menu", (string)imported["6f1c1f4e-2a49-4a4e-9d1c-1c2a0d8e5b11"]);
            // One key that is not a GUID turns the whole answer into false rather than a partial
            // map.
            Assert.False((bool)Json("POST", "api/alarm/alarm-import", "{\"pumps\":{\"Name\":\"Pumps menu\"}}"));
        }

        [Fact]
        public void EventDisplaysAreTheEventsInTheTimeRangeNewestFirst()
        {
            // The range runs from 5 to 9 December, and newest first puts E4 ahead of E3.
            Assert.Equal(new[] { "E4", "E3" }, Ids(Json("POST", "api/event/event-displays", "{\"StartTimeUtc\":\"2026-12-05T00:00:00Z\",\"EndTimeUtc\":\"2026-12-09T00:00:00Z\"}")));
        }
    }
}
