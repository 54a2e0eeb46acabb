namespace HmiApplication.DataService.Models.Alarms
{
    using System.Collections.Generic;

    /// <summary>
    /// DTO to hold filter params for alarm by filter.
    /// </summary>
    public class AlarmByFilterRequest
    {
        /// <summary>
        /// Gets or sets Priority To Fetch Alarms.
        /// </summary>
        public List<int> Priority { get; set; }

        /// <summary>
        /// Gets or sets AlarmType To Fetch Alarms.
        /// </summary>
        public List<string> AlarmType { get; set; }

        /// <summary>
        /// Gets or sets IncidentId To Fetch Alarms.
        /// </summary>
        public List<string> IncidentID { get; set; }

        /// <summary>
        /// Gets or sets AlarmDefinitionId To Fetch Alarms.
        /// </summary>
        public List<string> AlarmDefinitionId { get; set; }

        /// <summary>
        /// Gets or sets DateRange To Fetch Alarms.
        /// </summary>
        public List<string> DateRange { get; set; }

        /// <summary>
        /// Gets or sets Project.
        /// </summary>
        public string Project { get; set; }

        /// <summary>
        /// Gets or sets DocumentId.
        /// </summary>
        public string DocumentId { get; set; }

        /// <summary>
        /// Gets or sets AlarmFilters which is the array with string parameters of alarmBinding.
        /// </summary>
        public string[] AlarmFilters { get; set; }
    }
}
