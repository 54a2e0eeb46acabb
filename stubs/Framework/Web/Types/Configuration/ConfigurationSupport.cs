// Stand-in for the Framework.Web library's configuration table, which the product keeps in a
// database: here one in-memory table for the process.
namespace Framework.Web.Types.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// Gives the process's configuration table and typed reads of it.
    /// </summary>
    public static class ConfigurationSupport
    {
        /// <summary>
        /// Gets the process's configuration table.
        /// </summary>
        public static IWebConfigurationProvider ConfigurationProvider { get; } = new InMemoryConfigurationProvider();

        /// <summary>
        /// Reads a global value converted to <typeparamref name="T"/>.
        /// </summary>
        /// <returns>The stored value, or the default when none is stored or it doesn't convert.</returns>
        public static T GetConfigurationValue<T>(IWebConfigurationProvider provider, string itemType, string itemIdentifier, string itemKey, T defaultValue)
        {
            var entry = provider.GetConfigurationValue(itemType, itemIdentifier, itemKey);
            if (entry?.Value == null)
            {
                return defaultValue;
            }

            try
            {
                return (T)Convert.ChangeType(entry.Value, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception exception) when (exception is FormatException || exception is InvalidCastException || exception is OverflowException)
            {
                return defaultValue;
            }
        }

        private sealed class InMemoryConfigurationProvider : IWebConfigurationProvider
        {
            private readonly List<ConfigurationEntry> _entries = new List<ConfigurationEntry>();

            public ConfigurationEntry GetConfigurationValue(string itemType, string itemIdentifier, string itemKey)
            {
                return GetConfigurationValueForIdentity(null, itemType, itemIdentifier, itemKey);
            }

            public ConfigurationEntry GetConfigurationValueForIdentity(string ownerIdentityId, string itemType, string itemIdentifier, string itemKey)
            {
                return Select(ownerIdentityId, itemType ?? string.Empty, itemIdentifier ?? string.Empty, itemKey ?? string.Empty).FirstOrDefault();
            }

            public IEnumerable<ConfigurationEntry> GetConfigurationValues(string itemType)
            {
                return Select(null, itemType, null, null);
            }

            public IEnumerable<ConfigurationEntry> GetConfigurationValues(string itemType, string itemIdentifier)
            {
                return Select(null, itemType, itemIdentifier, null);
            }

            public IEnumerable<ConfigurationEntry> GetConfigurationValuesForIdentity(string ownerIdentityId, string itemType)
            {
                return Select(ownerIdentityId, itemType, null, null);
            }

            public IEnumerable<ConfigurationEntry> GetConfigurationValuesForIdentity(string ownerIdentityId, string itemType, string itemIdentifier)
            {
                return Select(ownerIdentityId, itemType, itemIdentifier, null);
            }

            public void SaveConfigurationValue(ConfigurationEntry entry)
            {
                lock (_entries)
                {
                    _entries.RemoveAll(Matching(entry.OwnerIdentityId, entry.ItemType ?? string.Empty, entry.ItemIdentifier ?? string.Empty, entry.ItemKey ?? string.Empty));
                    _entries.Add(entry);
                }
            }

            public void SaveConfigurationValues(IEnumerable<ConfigurationEntry> entries)
            {
                foreach (var entry in entries)
                {
                    SaveConfigurationValue(entry);
                }
            }

            public void RemoveConfigurationValue(string itemType, string itemIdentifier, string itemKey)
            {
                RemoveConfigurationValue(null, itemType, itemIdentifier, itemKey);
            }

            public void RemoveConfigurationValue(string ownerIdentityId, string itemType, string itemIdentifier, string itemKey)
            {
                Remove(ownerIdentityId, itemType ?? string.Empty, itemIdentifier ?? string.Empty, itemKey ?? string.Empty);
            }

            public void RemoveConfigurationValues(string itemType)
            {
                Remove(null, itemType, null, null);
            }

            public void RemoveConfigurationValues(string itemType, string itemIdentifier)
            {
                Remove(null, itemType, itemIdentifier, null);
            }

            private List<ConfigurationEntry> Select(string ownerIdentityId, string itemType, string itemIdentifier, string itemKey)
            {
                lock (_entries)
                {
                    return _entries.Where(Matching(ownerIdentityId, itemType, itemIdentifier, itemKey).Invoke).ToList();
                }
            }

            private void Remove(string ownerIdentityId, string itemType, string itemIdentifier, string itemKey)
            {
                lock (_entries)
                {
                    _entries.RemoveAll(Matching(ownerIdentityId, itemType, itemIdentifier, itemKey));
                }
            }

            /// <summary>
            /// Matches the owner exactly (no owner: global values only) and each other part that is not null;
            /// the single-value calls pass every part, a missing one as empty.
            /// </summary>
            private static Predicate<ConfigurationEntry> Matching(string ownerIdentityId, string itemType, string itemIdentifier, string itemKey)
            {
                return entry => Same(entry.OwnerIdentityId, ownerIdentityId)
                    && (itemType == null || Same(entry.ItemType, itemType))
                    && (itemIdentifier == null || Same(entry.ItemIdentifier, itemIdentifier))
                    && (itemKey == null || Same(entry.ItemKey, itemKey));
            }

            private static bool Same(string left, string right)
            {
                return string.Equals(left ?? string.Empty, right ?? string.Empty, StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
