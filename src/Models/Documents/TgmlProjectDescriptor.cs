namespace HmiApplication.DataService.Models.Documents
{
    /// <summary>
    /// Used to store values for a given project.
    /// </summary>
    public class TgmlProjectDescriptor
    {
        /// <summary>
        /// Gets or sets ProjectName
        /// </summary>
        public string ProjectName { get; set; }
    }
}
