namespace HmiApplication.DataService.Models.Alarms
{
    /// <summary>
    /// DTO to hold filter params for alarm by id.
    /// </summary>
    public class AlarmByIdRequest
    {
        /// <summary>
        /// Gets or sets AlarmId.
        /// </summary>
        public string AlarmId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether getEventForAlarm.
        /// </summary>
        public bool IncludeEvents { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether PQEvents.
        /// </summary>
        public bool IncludePQEvents { get; set; }
    }
}
