namespace HmiApplication.DataService.Models.Alarms
{
    /// <summary>
    /// DTO to hold filter params for alarm definition.
    /// </summary>
    public class AlarmDefinitionRequest
    {
        /// <summary>
        /// Gets or sets AlarmId.
        /// </summary>
        public string AlarmId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsDisabled.
        /// </summary>
        public bool IsDisabled { get; set; }
    }
}
