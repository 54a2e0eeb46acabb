namespace HmiApplication.DataService.Models.Documents
{
    using System;

    /// <summary>
    /// Use to hold a description of a tgml document
    /// </summary>
    public class TgmlDocumentDescriptor
    {
        /// <summary>
        /// Initializes a new instance of the TgmlDocumentDescriptor class.
        /// </summary>
        public TgmlDocumentDescriptor()
        {
            // MinValue marks a document whose modification date has not been set.
            this.Project = string.Empty;
            this.DisplayName = string.Empty;
            this.RelativePath = string.Empty;
            this.LastModifiedDate = DateTime.MinValue;
        }

        /// <summary>
        /// Gets or sets the project.
        /// </summary>
        public string Project { get; set; }

        /// <summary>
        /// Gets or sets the display name of the tgml document.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the relative path of the document.
        /// </summary>
        public string RelativePath { get; set; }

        /// <summary>
        /// Gets or sets the last modified date of the tgml document.
        /// </summary>
        public DateTime LastModifiedDate { get; set; }
    }
}
