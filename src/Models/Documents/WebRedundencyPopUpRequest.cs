namespace HmiApplication.DataService.Models.Documents
{
    /// <summary>
    /// Use to request a redundency popup on the client side screen.
    /// </summary>
    public class WebRedundencyPopUpRequest
    {
        /// <summary>
        /// Initializes a new instance of the WebRedundencyPopUpRequest class.
        /// </summary>
        public WebRedundencyPopUpRequest()
        {
            // Starts empty so a serialized request never has null fields.
            this.SecondaryIP = string.Empty;
            this.PopUpMsg = string.Empty;
        }

        /// <summary>
        /// Gets or sets the SecondaryIP
        /// </summary>
        public string SecondaryIP { get; set; }

        /// <summary>
        /// Gets or sets the PopUpMsg
        /// </summary>
        public string PopUpMsg { get; set; }
    }
}
