namespace HmiApplication.DataService.Models
{
    using System.Collections.Concurrent;

    /// <summary>
    /// Use for storing a collection of Timestamps for DataPointIds that are requested by a user session
    /// over an HTTP interface.
    /// </summary>
    public class RealtimeTimestamps : ConcurrentDictionary<string, long>
    {
    }
}
