namespace HmiApplication.DataService.Models.Documents
{
    /// <summary>
    /// Used for Managing Custom API
    /// </summary>
    public class CustomAPI
    {
        /// <summary>
        /// Gets or sets FileName
        /// </summary>
        public string fileName { get; set; }

        /// <summary>
        /// Gets or sets FileContent
        /// </summary>
        public string fileContent { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether customAPIStatus
        /// </summary>
        public bool status { get; set; }

        /// <summary>
        /// Gets or sets folder
        /// </summary>
        public string folder { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether deployStatus
        /// </summary>
        public bool deployStatus { get; set; }
    }
}
