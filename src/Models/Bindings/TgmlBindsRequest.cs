namespace HmiApplication.DataService.Models.Bindings
{
    /// <summary>
    /// Use for getting the requested binds from the client website.
    /// </summary>
    public class TgmlBindsRequest
    {
        /// <summary>
        /// Initializes a new instance of the TgmlBindsRequest class.
        /// </summary>
        public TgmlBindsRequest()
        {
            // Starts empty so a request with missing fields reaches the parser as empty strings.
            this.TgmlContent = string.Empty;
            this.InstanceId = string.Empty;
            this.DeviceName = string.Empty;
        }

        /// <summary>
        /// Gets or sets the tgml contents.
        /// </summary>
        public string TgmlContent { get; set; }

        /// <summary>
        /// Gets or sets the instanceId.
        /// </summary>
        public string InstanceId { get; set; }

        /// <summary>
        /// Gets or sets the device name.
        /// </summary>
        public string DeviceName { get; set; }
    }
}
