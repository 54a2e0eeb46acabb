namespace HmiApplication.DataService.Models.Alarms
{
    /// <summary>
    /// DTO to hold filter params for alarm alarm for alarm definition.
    /// </summary>
    public class AlarmsForAlarmDefinitionDataRequest
    {
        /// <summary>
        /// Gets or sets AlarmDefinitionId.
        /// </summary>
        public string AlarmDefinitionId { get; set; }

        /// <summary>
        /// Gets or sets PageSize.
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// Gets or sets PageNumber.
        /// </summary>
        public int PageNumber { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IncludeEvents.
        /// </summary>
        public bool IncludeEvents { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether PQEvent.
        /// </summary>
        public bool IncludePQEvents { get; set; }
    }
}
