namespace HmiApplication.DataService.Models
{
    using System.Collections.Concurrent;

    /// <summary>
    /// Use for storing the most recent timestamp value for a particular session/document/project id.
    /// </summary>
    public class RealtimeTimestampSessionCache : ConcurrentDictionary<RealtimeTimestampSessionInformation, RealtimeTimestamps>
    {
    }
}
