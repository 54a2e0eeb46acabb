// Stand-in for the Framework.Web library's configuration table access, which isn't here.
namespace Framework.Web.Types.Configuration
{
    using System.Collections.Generic;

    /// <summary>
    /// Reads and writes the configuration table.
    /// </summary>
    public interface IWebConfigurationProvider
    {
        /// <summary>
        /// Gets a global value, or null.
        /// </summary>
        ConfigurationEntry GetConfigurationValue(string itemType, string itemIdentifier, string itemKey);

        /// <summary>
        /// Gets an owner's value, or null.
        /// </summary>
        ConfigurationEntry GetConfigurationValueForIdentity(string ownerIdentityId, string itemType, string itemIdentifier, string itemKey);

        /// <summary>
        /// Gets the global values of a type.
        /// </summary>
        IEnumerable<ConfigurationEntry> GetConfigurationValues(string itemType);

        /// <summary>
        /// Gets the global values of a type and identifier.
        /// </summary>
        IEnumerable<ConfigurationEntry> GetConfigurationValues(string itemType, string itemIdentifier);

        /// <summary>
        /// Gets an owner's values of a type.
        /// </summary>
        IEnumerable<ConfigurationEntry> GetConfigurationValuesForIdentity(string ownerIdentityId, string itemType);

        /// <summary>
        /// Gets an owner's values of a type and identifier.
        /// </summary>
        IEnumerable<ConfigurationEntry> GetConfigurationValuesForIdentity(string ownerIdentityId, string itemType, string itemIdentifier);

        /// <summary>
        /// Saves a value, replacing the one under the same owner, type, identifier and key.
        /// </summary>
        void SaveConfigurationValue(ConfigurationEntry entry);

        /// <summary>
        /// Saves several values.
        /// </summary>
        void SaveConfigurationValues(IEnumerable<ConfigurationEntry> entries);

        /// <summary>
        /// Removes a global value.
        /// </summary>
        void RemoveConfigurationValue(string itemType, string itemIdentifier, string itemKey);

        /// <summary>
        /// Removes an owner's value.
        /// </summary>
        void RemoveConfigurationValue(string ownerIdentityId, string itemType, string itemIdentifier, string itemKey);

        /// <summary>
        /// Removes the global values of a type.
        /// </summary>
        void RemoveConfigurationValues(string itemType);

        /// <summary>
        /// Removes the global values of a type and identifier.
        /// </summary>
        void RemoveConfigurationValues(string itemType, string itemIdentifier);
    }
}
