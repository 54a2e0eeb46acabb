namespace HmiApplication.DataService.Models.Documents
{
    /// <summary>
    /// Use for working with the request to get tgml document by parent and device names.
    /// </summary>
    public class TgmlDocumentContentRequest
    {
        /// <summary>
        /// Initializes a new instance of the TgmlDocumentContentRequest class
        /// Preset current properites to string.empty
        /// </summary>
        public TgmlDocumentContentRequest()
        {
            // All four fields start empty so lookups can compare them without null checks.
            this.Project = string.Empty;
            this.RelativePath = string.Empty;
            this.ParentProject = string.Empty;
            this.DeviceName = string.Empty;
        }

        /// <summary>
        /// Gets or sets the parent project
        /// </summary>
        public string ParentProject { get; set; }

        /// <summary>
        /// Gets or sets the project
        /// </summary>
        public string Project { get; set; }

        /// <summary>
        /// Gets or sets the device name
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Gets or sets the item path
        /// </summary>
        public string RelativePath { get; set; }
    }
}
