namespace HmiApplication.DataService.Models.Documents
{
    using System.Collections.Generic;

    /// <summary>
    /// Use to store a collection of TGML Documents
    /// </summary>
    public class TgmlDocumentDescriptorCollection
    {
        /// <summary>
        /// Gets or sets the tgml collection call status.
        /// </summary>
        public TgmlStatus CallStatus { get; set; }

        /// <summary>
        /// Gets the tgml documents.
        /// </summary>
        public List<TgmlDocumentDescriptor> Documents { get; } = new List<TgmlDocumentDescriptor>();
    }
}
