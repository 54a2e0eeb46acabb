namespace HmiApplication.DataService.Models.Documents
{
    /// <summary>
    /// Use for storing a basic tgml document.
    /// </summary>
    public class TgmlDocumentList
    {
        /// <summary>
        ///  Gets or sets ItemId
        /// </summary>
        public string ItemId { get; set; }

        /// <summary>
        /// Gets or sets project
        /// </summary>
        public string Project { get; set; }

        /// <summary>
        /// Gets or sets display name.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets relative path
        /// </summary>
        public string RelativePath { get; set; }

        /// <summary>
        /// Gets or sets ParentId
        /// </summary>
        public string ParentId { get; set; }

        /// <summary>
        /// Gets or sets Folder type
        /// </summary>
        public int FolderType { get; set; }

        /// <summary>
        /// Gets or sets IconClass
        /// </summary>
        public string IconClass { get; set; }

        /// <summary>
        /// Gets or sets project name
        /// </summary>
        public string ProjectName { get; set; }

        /// <summary>
        /// Gets or sets the parent project
        /// </summary>
        public string ParentProject { get; set; }

        /// <summary>
        /// Initializes a new instance of the TgmlDocumentList class.
        /// </summary>
        public TgmlDocumentList()
        {
            // Every string except ProjectName and ParentProject starts empty, so those two stay
            // null unless set.
            this.ItemId = string.Empty;
            this.Project = string.Empty;
            this.DisplayName = string.Empty;
            this.RelativePath = string.Empty;
            this.ParentId = string.Empty;
            // Zero is the default folder type.
            this.FolderType = 0;
            this.IconClass = string.Empty;
        }
    }
}
