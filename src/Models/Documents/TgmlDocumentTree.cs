namespace HmiApplication.DataService.Models.Documents
{
    using System.Collections.Generic;

    /// <summary>
    /// Use for getting the collection of TGML Documents.
    /// </summary>
    public class TgmlDocumentTree
    {
        /// <summary>
        /// Gets or sets Call Status
        /// </summary>
        public TgmlStatus CallStatus { get; set; }

        /// <summary>
        /// Gets TGML document list.
        /// </summary>
        public List<TgmlDocumentList> tgmlList { get; } = new List<TgmlDocumentList>();
    }
}
