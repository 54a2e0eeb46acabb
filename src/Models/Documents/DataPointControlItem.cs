namespace HmiApplication.DataService.Models.Documents
{
    /// <summary>
    /// Use to define the data point control item.
    /// </summary>
    public class DataPointControlItem
    {
        /// <summary>
        /// Gets or sets DataPointId
        /// </summary>
        public string DataPointId { get; set; }

        /// <summary>
        /// Gets or sets Value
        /// </summary>
        public string Value { get; set; }
    }
}
