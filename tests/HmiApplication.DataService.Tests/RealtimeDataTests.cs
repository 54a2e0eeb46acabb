/*
 * Exercises the realtime-data endpoints on the shared running service. Reads drop unknown point
 * ids, a read with only unknown ids fails, and a write reports one result per item that a later
 * read shows.
 */
namespace HmiApplication.DataService.Tests
{
    using System.Linq;
    using System.Net;
    using Xunit;
    using static ServiceFixture;

    /// <summary>
    /// api/realtime-data: reads and writes of the platform stand-in's data points.
    /// </summary>
    [Collection("Service")]
    public class RealtimeDataTests
    {
        [Fact]
        public void ReadDataPointsAnswersTheKnownPoints()
        {
            // The unknown id does not fail the read. It is left out, so Single() proves exactly
            // one entry comes back.
            var data = Json("POST", "api/realtime-data/read-data-points", "{\"DataPointIds\":[\"Plant.Area2.T201.Level\",\"Unknown.Point\"]}")["Data"];

            Assert.Equal("Plant.Area2.T201.Level", (string)data.Single()["DataPointId"]);
            Assert.Equal("62.5", (string)data.Single()["Value"]);
        }

        [Fact]
        public void ReadDataPointsWithNoKnownPointIsAnError()
        {
            var response = Send("POST", "api/realtime-data/read-data-points", "{\"DataPointIds\":[\"Unknown.Point\"]}");

            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            // The error text reaches the caller in the body of the 500 response.
            Assert.Contains("The platform yielded no realtime data results.", response.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void WriteDataPointsChangesKnownPointsForAUserOfTheUsersFile()
        {
            var results = Json("POST", "api/realtime-data/write-data-points",
                "{\"authentication\":0,\"user\":\"operator\",\"password\":\"operator-pass\",\"dataPointControlItems\":[{\"DataPointId\":\"Plant.Area1.P102.Run\",\"Value\":\"1\"},{\"DataPointId\":\"Unknown.Point\",\"Value\":\"1\"}]}")["Responses"];

            // Results follow the order of the control items: 0 for the known point and 3 for the
            // unknown one.
            Assert.Equal(new[] { 0, 3 }, results.Select(result => (int)result["Result"]));
            // This read-back depends on the write above having run first in the same service; the
            // value written was "1".
            var data = Json("POST", "api/realtime-data/read-data-points", "{\"DataPointIds\":[\"Plant.Area1.P102.Run\"]}")["Data"];
            Assert.Equal("1", (string)data.Single()["Value"]);
        }
    }
}
