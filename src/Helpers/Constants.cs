namespace HmiApplication.DataService.Helpers
{
    
    /// <summary>
    /// Constants
    /// </summary>
    public class Constants
    {
        
        // Error Messages
        #region TGML Error Messages

        /// <summary>
        /// Get TGML DocumentList Error Message
        /// </summary>
        public const string Retrieve_Tgml_doc_list = "There was an issue retrieving the TGML Document List";

        /// <summary>
        /// Get TGML DocumentContent Error Message
        /// </summary>
        public const string Retrieve_Tgml_doc_content = "There was an issue retrieving TGML Document Contents";

        /// <summary>
        /// Get TGML DocumentContens Cache
        /// </summary>
        public const string Retrieve_Tgml_doc_content_Cache = "There was an issue retrieving TGML Document Contents Cache";

        /// <summary>
        /// Get TGML Files Error Message
        /// </summary>
        public const string Retrieve_Tgml_files = "There was an issue retrieving TGML Files";

        /// <summary>
        /// Get TGML Document Bind Link AlarmFilter
        /// </summary>
        public const string Retrieve_Tgml_doc_bind_link_alarmfilter = "There was an issue retrieving TGML Document Bind Link AlarmFilter";

        /// <summary>
        /// Error While Getting Tgml Bindings
        /// </summary>
        public const string Error_Tgml_Bindings = "Error while getting TGML Bindings";

        /// <summary>
        /// Error While Getting Parent Tgml Exposes
        /// </summary>
        public const string Error_Parent_Tgml_Exposes = "Error while getting Parent TGML Exposes";

        /// <summary>
        /// Error While Getting Tgml Links
        /// </summary>
        public const string Error_Tgml_Links = "Error while getting TGML Links";

        /// <summary>
        /// Error while generating Pop-up
        /// </summary>
        public const string Error_Popup = "Error while generating Pop-up";

        #endregion

        #region Dummy File Provider

        /// <summary>
        /// Default Folder Name
        /// </summary>
        public const string SystemDataService = "SystemDataService";

        /// <summary>
        /// WebHmi
        /// </summary>
        public const string WebHmi = "WebHmi";

        /// <summary>
        /// Folder
        /// </summary>
        public const string Folder = "folder_";

        #endregion

        #region Web.config Messages
        /// <summary>
        /// ResponseMsg_NoExceptions
        /// </summary>
        public const string ResponseMsg_NoExceptions = "No exceptions encountered";

        /// <summary>
        /// ResponseMsg_ExceptionsEncountered
        /// </summary>
        public const string ResponseMsg_ExceptionsEncountered = "There was an issue saving the configuration entry";

        /// <summary>
        /// WebConfig_Entry_Issue
        /// </summary>
        public const string WebConfig_Entry_Issue = "There was an issue getting a web config entry";

        /// <summary>
        /// WebConfig_Enteries_Issue
        /// </summary>
        public const string WebConfig_Enteries_Issue = "There was an issue getting web config entries";

        /// <summary>
        /// WebConfig_Entry_Issue_Saving
        /// </summary>
        public const string WebConfig_Entry_Issue_Saving = "There was an issue saving a web config entry";

        /// <summary>
        /// WebConfig_Entries_Issue_Saving
        /// </summary>
        public const string WebConfig_Entries_Issue_Saving = "There was an issue saving the web config entries";

        /// <summary>
        /// WebConfig_Entry_Issue_Removing
        /// </summary>
        public const string WebConfig_Entry_Issue_Removing = "There was an issue removing a web config entry";

        /// <summary>
        /// WebConfig_Entries_Issue_Removing
        /// </summary>
        public const string WebConfig_Entries_Issue_Removing = "There was an issue removing a web config entries";
        #endregion
    }
}
