namespace HmiApplication.DataService.Models.Alarms
{
    /// <summary>
    /// DTO to hold filter params for alarm alarm for alarm definition.
    /// </summary>
    public class AlarmsForIncidentDataRequest
    {
        /// <summary>
        /// Gets or sets ArrIncidentIds.
        /// </summary>
        public string[] IncidentIds { get; set; }

        /// <summary>
        /// Gets or sets PageSize.
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// Gets or sets PageNumber.
        /// </summary>
        public int PageNumber { get; set; }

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
