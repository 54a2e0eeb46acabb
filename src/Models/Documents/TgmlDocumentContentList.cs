namespace HmiApplication.DataService.Models.Documents
{
    using System.Collections.Generic;

    /// <summary>
    /// Used for Contents for TGML
    /// </summary>
    public class TgmlDocumentContentList
    {
        /// <summary>
        /// Gets or sets TgmlContent
        /// </summary>
        public string TgmlContent { get; set; }

        /// <summary>
        /// Gets or sets TgmlBind
        /// </summary>
        public Dictionary<string, string> TgmlBind { get; set; }

        /// <summary>
        /// Gets or sets TgmlLink
        /// </summary>
        public Dictionary<string, string> TgmlLink { get; set; }

        /// <summary>
        /// Gets or sets TgmlAlarm
        /// </summary>
        public Dictionary<string, string> TgmlAlarm { get; set; }
    }
}
