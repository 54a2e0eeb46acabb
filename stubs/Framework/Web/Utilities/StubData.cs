// Part of the stand-ins (see README): reads the data files in stubs/data that they work from.
namespace Framework.Web.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.IO;
    using System.Linq;
    using Framework.Web.Types.Authorization;
    using Newtonsoft.Json;

    /// <summary>
    /// Finds and reads the stand-ins' data files: the folder is the appSettings value StubDataPath, taken
    /// relative to the application's base folder.
    /// </summary>
    public static class StubData
    {
        /// <summary>
        /// Gets the full path of a file in the data folder.
        /// </summary>
        /// <param name="relativePath">The file's path inside the data folder.</param>
        /// <returns>The file's full path.</returns>
        public static string PathOf(string relativePath)
        {
            var folder = ConfigurationManager.AppSettings["StubDataPath"] ?? "data";
            return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder, relativePath));
        }

        /// <summary>
        /// Reads a JSON data file.
        /// </summary>
        /// <typeparam name="T">The type that the file holds.</typeparam>
        /// <param name="relativePath">The file's path inside the data folder.</param>
        /// <returns>The file's content.</returns>
        public static T Read<T>(string relativePath)
        {
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(PathOf(relativePath)));
        }

        /// <summary>
        /// Gets the users of the users file.
        /// </summary>
        /// <returns>The users.</returns>
        public static IReadOnlyList<AuthorizedUser> Users()
        {
            return Read<List<AuthorizedUser>>("users.json");
        }

        /// <summary>
        /// Finds the user whose sign-in name and password are the given ones.
        /// </summary>
        /// <param name="name">The sign-in name.</param>
        /// <param name="password">The password.</param>
        /// <returns>The user, or null when none matches.</returns>
        public static AuthorizedUser FindUser(string name, string password)
        {
            return Users().FirstOrDefault(user => string.Equals(user.Name, name, StringComparison.OrdinalIgnoreCase)
                && (user.Password ?? string.Empty) == password);
        }
    }
}
