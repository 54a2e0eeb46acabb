namespace HmiApplication.DataService.Models.Documents
{
    using System;

    /// <summary>
    /// Use as a data transfer object for tgml documents that are to be posted via http
    /// </summary>
    public class TgmlDocumentContent
    {
        /// <summary>
        /// Gets or sets the tgml contents.
        /// </summary>
        public string Contents { get; set; }

        /// <summary>
        /// Gets or sets LastModifiedDate
        /// </summary>
        public DateTime LastModifiedDate { get; set; }
    }
}
