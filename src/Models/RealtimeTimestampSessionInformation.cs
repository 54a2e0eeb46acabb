namespace HmiApplication.DataService.Models
{
    using System;

    /// <summary>
    /// Use for storing session information on the realtime data page.
    /// </summary>
    public class RealtimeTimestampSessionInformation
    {
        /// <summary>
        /// Gets or sets the session id associated with the current realtime data page user.
        /// </summary>
        public string SessionId { get; set; }

        /// <summary>
        /// Gets or sets the project id associated with the current realtime data page user.
        /// </summary>
        public string ProjectId { get; set; }

        /// <summary>
        /// Gets or sets the document id associated with the current realtime data page user.
        /// </summary>
        public string DocumentId { get; set; }

        /// <summary>
        /// Gets or sets most recent interaction with the current user session.
        /// </summary>
        public DateTime MostRecentInteraction { get; set; }
    }
}
