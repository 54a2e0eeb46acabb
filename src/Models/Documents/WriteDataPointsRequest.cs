namespace HmiApplication.DataService.Models.Documents
{
    /// <summary>
    /// Use for making a request to write a datapoint to DNP
    /// </summary>
    public class WriteDataPointsRequest
    {
        /// <summary>
        /// Gets or sets authentication
        /// </summary> 
        public AuthenticationType authentication { get; set; }

        /// <summary>
        /// Gets or sets user
        /// </summary> 
        public string user { get; set; }
            
        /// <summary>
        /// Gets or sets password
        /// </summary>
        public string password { get; set; }
            
        /// <summary>
        /// Gets or sets DataPointsItem
        /// </summary>
        public DataPointControlItem dataPointControlItems { get; set; }
    }
}
