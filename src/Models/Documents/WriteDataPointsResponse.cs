namespace HmiApplication.DataService.Models.Documents
{
    /// <summary>
    /// Use for Write  DataPoints Response
    /// </summary>
    public class WriteDataPointsResponse
    {
        /// <summary>
        /// Gets or sets data poind id
        /// </summary>
        public string DataPointId { get; set; }

        /// <summary>
        /// Gets or sets result
        /// </summary>
        public ControlResult Result { get; set; }
    }
}
