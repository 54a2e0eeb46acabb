namespace HmiApplication.DataService.Models.Documents
{
    /// <summary>
    /// Use to request a TGML document from the box server.
    /// </summary>
    public class TgmlDocumentListRequest
    {
        /// <summary>
        /// Gets or sets TGML document descriptor
        /// </summary> 
        public TgmlDocumentDescriptor DocumentDescriptor { get; set; }

        /// <summary>
        /// Gets or sets CustomExpose
        /// </summary>
        public string CustomExpose { get; set; }

        /// <summary>
        /// Gets or sets ComponentName
        /// </summary>
        public string ComponentName { get; set; }

        /// <summary>
        /// Gets or sets parent project name
        /// </summary>
        public string ParentProject { get; set; }

        /// <summary>
        /// Gets or sets Tgml Contents
        /// </summary>
        public string Contents { get; set; }
    }
}
