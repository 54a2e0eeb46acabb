// Stand-in for the Hmi.Web.Authorization sign-in store, which isn't here: it reads the users file
// in stubs/data (see README).
namespace Hmi.Web.Authorization
{
    using System;
    using System.Linq;
    using System.Security;
    using Framework.Web.Types.Authorization;
    using Framework.Web.Utilities;

    /// <summary>
    /// The answer of the sign-in store for an identity.
    /// </summary>
    public class WebAuthorizationResult
    {
        /// <summary>
        /// Gets or sets a value indicating whether the store holds the user.
        /// </summary>
        public bool IsValidUser { get; set; }

        /// <summary>
        /// Gets or sets the user.
        /// </summary>
        public AuthorizedUser AuthorizedUser { get; set; }
    }

    /// <summary>
    /// Looks users and their stored credentials up in the sign-in store.
    /// </summary>
    public class WebAuthorizationProvider
    {
        /// <summary>
        /// Gets the user of an identity id.
        /// </summary>
        /// <param name="identityId">The identity id.</param>
        /// <returns>The result; IsValidUser is false when the store doesn't hold the user.</returns>
        public WebAuthorizationResult GetWebUser(string identityId)
        {
            var user = Find(identityId);
            return new WebAuthorizationResult { IsValidUser = user != null, AuthorizedUser = user };
        }

        /// <summary>
        /// Gets the stored password of an identity id.
        /// </summary>
        /// <param name="identityId">The identity id.</param>
        /// <returns>The password; empty when none is stored.</returns>
        public static SecureString GetCredentials(string identityId)
        {
            var password = new SecureString();
            foreach (var character in Find(identityId)?.Password ?? string.Empty)
            {
                password.AppendChar(character);
            }

            password.MakeReadOnly();
            return password;
        }

        private static AuthorizedUser Find(string identityId)
        {
            return StubData.Users().FirstOrDefault(user => string.Equals(AuthorizationSupport.IdentityId(user), identityId, StringComparison.OrdinalIgnoreCase));
        }
    }
}
