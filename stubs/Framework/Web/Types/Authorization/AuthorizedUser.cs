// Stand-in for the Framework.Web library's signed-in user: a user of the users file in stubs/data.
namespace Framework.Web.Types.Authorization
{
    using System.Collections.Generic;

    /// <summary>
    /// A user that the sign-in store holds.
    /// </summary>
    public class AuthorizedUser
    {
        /// <summary>
        /// Gets or sets the sign-in name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the fully qualified name (domain\name).
        /// </summary>
        public string FullyQualifiedName { get; set; }

        /// <summary>
        /// Gets or sets the stored password; empty when none is stored.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets the privileges that the user holds.
        /// </summary>
        public List<string> Privileges { get; set; } = new List<string>();
    }
}
