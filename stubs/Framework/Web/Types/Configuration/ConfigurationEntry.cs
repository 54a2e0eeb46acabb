// Stand-in for the Framework.Web library's configuration table row, which isn't here.
namespace Framework.Web.Types.Configuration
{
    /// <summary>
    /// A value of the configuration table, global or for one owner.
    /// </summary>
    public class ConfigurationEntry
    {
        /// <summary>
        /// Gets or sets the owner's identity id; empty for a global value.
        /// </summary>
        public string OwnerIdentityId { get; set; }

        /// <summary>
        /// Gets or sets the item type, such as "Integration".
        /// </summary>
        public string ItemType { get; set; }

        /// <summary>
        /// Gets or sets the item identifier, such as "PME".
        /// </summary>
        public string ItemIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the item key, such as "HttpRoot".
        /// </summary>
        public string ItemKey { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public string Value { get; set; }
    }
}
