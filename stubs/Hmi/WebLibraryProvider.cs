// Stand-in for the Hmi.Web.Library library store, which isn't here: the library is kept in memory
// for the process.
namespace Framework.Web.Types.Library
{
    /// <summary>
    /// An item of the library.
    /// </summary>
    public class LibraryContentItemModel
    {
        /// <summary>
        /// Gets or sets the item's name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the item's content.
        /// </summary>
        public string Content { get; set; }
    }
}

namespace Hmi.Web.Library
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using Framework.Web.Types.Library;

    /// <summary>
    /// Imports items into the library.
    /// </summary>
    public class WebLibraryProvider
    {
        private static readonly ConcurrentDictionary<Guid, LibraryContentItemModel> _library = new ConcurrentDictionary<Guid, LibraryContentItemModel>();

        /// <summary>
        /// Keeps the items in the library, replacing the items with the same ids.
        /// </summary>
        /// <param name="items">The items by id.</param>
        /// <returns>The imported ids with their names.</returns>
        public Dictionary<Guid, string> ImportMenu(Dictionary<Guid, LibraryContentItemModel> items)
        {
            foreach (var item in items)
            {
                _library[item.Key] = item.Value;
            }

            return items.ToDictionary(item => item.Key, item => item.Value?.Name);
        }
    }
}
