namespace HmiApplication.DataService.Models.Documents
{
    /// <summary>
    /// Returns the status of a TGML view
    /// </summary>
    public enum TgmlStatus
    {
        /// <summary>
        /// The view is useable
        /// </summary>
        Good,
        /// <summary>
        /// The view is unuseable
        /// </summary>
        NoConnection
    }
}
