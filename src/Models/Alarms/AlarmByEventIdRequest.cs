namespace HmiApplication.DataService.Models.Alarms
{
    /// <summary>
    /// DTO to hold filter params for alarm by event id.
    /// </summary>
    public class AlarmByEventIdRequest
    {
        /// <summary>
        /// Gets or sets EventId.
        /// </summary>
        public string EventId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether includeEvents.
        /// </summary>
        public bool IncludeEvents { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether PQEvents.
        /// </summary>
        public bool IncludePQEvents { get; set; }
    }
}
