namespace HmiApplication.DataService.Configuration.Models
{
    using System.Collections.Generic;
    using Framework.Web.Types.Configuration;

    /// <summary>
    /// Use for saving a list of objects of the type ConfigurationEntry.
    /// </summary>
    public class ConfigurationEntries
    {
        /// <summary>
        /// Gets the list of configurations for the user.
        /// </summary>
        public ICollection<ConfigurationEntry> Entries { get; }

        /// <summary>
        /// Initializes a new instance of the ConfigurationEntries class.
        /// </summary>
        public ConfigurationEntries()
        {
            // Starts empty so callers can add entries without a null check; the property has no
            // setter.
            this.Entries = new List<ConfigurationEntry>();
        }
    }
}
